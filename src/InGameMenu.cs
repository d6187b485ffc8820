/*
 * Pause menu during play. OnMenuButtonClick toggles it: opening shows the background and buttons,
 * hides the next button, pauses the game controller and sets the time scale to 0, and closing
 * reverses this. While the menu opens, its four buttons fade in one after another through their
 * _Phase material values, timed with unscaled time because time is stopped. The Escape and Menu
 * keys also toggle it, and a touch anywhere closes it.
 */
using UnityEngine;

public class InGameMenu : MonoBehaviour, ITouchTargetedDelegate
{
    public float speed = 1f;

    public GameObject background;
    public GameObject buttons;
    public GameObject bt_sound, bt_music, bt_back, bt_hint;
    private GameObject bt_next;

    private bool isActive;
    private bool isFadeing;

    private float t = 0;

    void Awake()
    {
        isActive = false;
        background.SetActive(false);
        buttons.SetActive(false);
        
        // Found by absolute path in the scene hierarchy, and hidden while the menu is open.
        bt_next = GameObject.Find("/UI_Next/NextButton");

        bt_sound.renderer.material.SetFloat("_Phase", Mathf.Clamp01(0));
        bt_music.renderer.material.SetFloat("_Phase", Mathf.Clamp01(0));
        bt_back.renderer.material.SetFloat("_Phase", Mathf.Clamp01(0));
        bt_hint.renderer.material.SetFloat("_Phase", Mathf.Clamp01(0));
    }

	void OnDestroy ()
    {
        if (Singleton<TouchDispatcher>.Instance)
        {
            Singleton<TouchDispatcher>.Instance.removeDelegate(this);
        }
    }

    void Start()
    {
        // Registered as a targeted touch delegate so that TouchBegan can close the open menu.
        Singleton<TouchDispatcher>.Instance.addTargetedDelegate(this, 10, true);
    }

    void Update()
    {
        // Escape toggles the menu either way; the Menu key can only open it.
        if (Input.GetKeyDown(KeyCode.Escape) || (!isActive && Input.GetKeyDown(KeyCode.Menu)))
        {
            var storeUi = FindObjectOfType<StoreUI>();
            if (storeUi)
            {
                // An open store handles the key instead of the menu.
                storeUi.OnCloseClick();
            }
            else
            {
                // in bach screen menu not showing
                var fader = FindObjectOfType<UIFader>();
                var cinemaEffect = GameObject.Find("CinemaEffect");

                // The menu is not toggled during a fade or while a CinemaEffect object exists.
                if (fader == null || !fader.enabled)
                {
                    if (cinemaEffect == null)
                    {
                        OnMenuButtonClick();
                    }
                }
            }
        }

        if (isFadeing)
        {
            t += speed * Time.unscaledDeltaTime;
            if (t > 1)
            {
                t = 1;
                isFadeing = false;
            }

            SetButtonsOpacity();
        }
    }

    void SetButtonsOpacity()
    {
        // n runs from 1.5 down to 0 as t goes from 0 to 1, and the offsets stagger the buttons: at
        // t = 0.5, n = 0.75 gives 0.25, 0.5, 0.63 and 0.75.
        var n = (1 - t) * 1.5f;
        
        bt_sound.renderer.material.SetFloat("_Phase", Mathf.Clamp01(n - 0.5f));
        bt_music.renderer.material.SetFloat("_Phase", Mathf.Clamp01(n - 0.25f));
        bt_back.renderer.material.SetFloat("_Phase", Mathf.Clamp01(n - 0.12f));
        bt_hint.renderer.material.SetFloat("_Phase", Mathf.Clamp01(n));
    }

    void ResetButtons()
    {
        t = 0;
        SetButtonsOpacity();
    }

    public void OnMenuButtonClick()
    {
        isActive = !isActive;

        // OnActve
        buttons.SetActive(isActive);
        bt_next.SetActive(!isActive);

        // OnPause
        if (isActive)
        {
            background.SetActive(true);
            GameController.Instance.Pause();
        }
        else
        {
            GameController.Instance.Resume();

            // In a perfect state the background stays visible after closing.
            if (!GameController.Instance.state.IsPerfectState())
            {
                background.SetActive(false);
            }
        }
        
        // Only opening fades; closing sets every phase straight back to its t = 0 value of 1.
        isFadeing = isActive;
        ResetButtons();
        Time.timeScale = isActive ? 0 : 1;
    }

    public bool TouchBegan(Vector2 position, int fingerId)
    {
        if (isActive)
        {
            OnMenuButtonClick();
            // Returning true claims the touch while the menu is open.
            return true;
        }

        return false;
    }

    public void TouchMoved(Vector2 position, int fingerId)
    {

    }

    public void TouchEnded(Vector2 position, int fingerId)
    {

    }

    public void TouchCanceled(Vector2 position, int fingerId)
    {

    }

    public bool IsMultiTouchSupported()
    {
        return false;
    }
}
