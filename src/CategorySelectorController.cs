/*
 * Category selector scene controller. It sets each category button's state from the user's saved
 * progress, moves the camera between pages of four categories, and loads the level selector for a
 * chosen category. The current page index is static, so returning to the scene shows the page
 * viewed last. Another scene can pass the id of a newly opened category in SelectorParams.
 * initButtons reads that id once, clears it, plays that button's opening animation and brings its
 * page into view.
 */
using System.Collections.Generic;
using UnityEngine;

public class CategorySelectorController : MonoBehaviour, ITouchTargetedDelegate
{
    public const int PageSize = 4;
    public const int Pages = 2;

    public const string AnimateCategoryKey = "animate category";
    public static Dictionary<string, object> SelectorParams;

    public CategoryButton[] CategoryButtons;

    private static int _indx;

    private Vector2 _swipeStart;

    public void GotoPageAnimated(int indx)
    {
        if (indx >= 0 && indx < Pages && indx != _indx)
        {
            // Animated moves use the camera Animator triggers P1, P2 and so on; a request for the
            // page already shown is ignored.
            var animator = Camera.main.GetComponent<Animator>();
            animator.SetTrigger("P" + (indx + 1));
            _indx = indx;
        }
    }

    public void GotoPage(int indx)
    {
        if (indx >= 0 && indx < Pages)
        {
            var animator = Camera.main.GetComponent<Animator>();
            // A crossfade with zero duration jumps straight to the page's camera state.
            animator.CrossFade("CameraPage" + (indx + 1), 0);
            _indx = indx;
        }
    }

    private void AssurePage(int index)
    {
        // Index 5 gives page 1 with a jump, while index 4, the first on its page, gives page 1
        // with the animated move.
        int page = index / PageSize;
        if (index % PageSize == 0)
        {
            GotoPageAnimated(page);
        }
        else
        {
            GotoPage(page);
        }
    }

    public void SwipeLeft()
    {
        if (_indx < Pages)
        {
            GotoPageAnimated(_indx + 1);
        }
    }

    public void SwipeRight()
    {
        if (_indx > 0)
        {
            GotoPageAnimated(_indx - 1);
        }
    }

    void Awake()
    {
        // Ahead of the category buttons and not swallowing, so a swipe that begins on a button
        // still counts and a tap still presses the button.
        Singleton<TouchDispatcher>.Instance.addTargetedDelegate(this, -100, false);
        GotoPage(_indx);
        initButtons();
    }

    void OnDestroy()
    {
        if (Singleton<TouchDispatcher>.Instance != null)
        {
            Singleton<TouchDispatcher>.Instance.removeDelegate(this);
        }
    }

    public bool TouchBegan(Vector2 position, int fingerId)
    {
        _swipeStart = position;
        return true;
    }

    public void TouchMoved(Vector2 position, int fingerId) { }

    /// <summary>
    /// A move of a fifth of the screen's width or more turns the page.
    /// </summary>
    public void TouchEnded(Vector2 position, int fingerId)
    {
        float move = position.x - _swipeStart.x;
        if (move <= -Screen.width / 5f)
        {
            SwipeLeft();
        }
        else if (move >= Screen.width / 5f)
        {
            SwipeRight();
        }
    }

    public void TouchCanceled(Vector2 position, int fingerId) { }

    public bool IsMultiTouchSupported()
    {
        return false;
    }

    void initButtons()
    {
        string animateCategoryId = null;
        if (SelectorParams != null && SelectorParams.ContainsKey(AnimateCategoryKey))
        {
            animateCategoryId = (string)SelectorParams[AnimateCategoryKey];
        }
        // Cleared so the animation plays only on the first load after the parameter was set.
        SelectorParams = null;

        Debug.Log("animateCategoryId " + animateCategoryId);

        LevelManager manager = LevelManager.Instance;
        for (int i = 0; i < CategoryButtons.Length; i++)
        {
            CategoryButtons[i].categoryNumber = i;

            // A category with no progress entry is shown as closed.
            var p = manager.GetUserProgress().GetCategory(manager.Categories[i].Id);
            if (p != null)
            {
                if (p.categoryID == animateCategoryId)
                {
                    CategoryButtons[i].State = CategoryButton.ButtonState.AnimationOpen;
                    AssurePage(i);
                }
                else
                {
                    CategoryButtons[i].State = CategoryButton.ButtonState.Open;
                }
            }
            else
            {
                CategoryButtons[i].State = CategoryButton.ButtonState.Closed;
            }
        }
    }

    public void OnLevelButtonClicked(CategoryButton button)
    {
        Debug.Log("Category " + button.categoryNumber + " was clicked");

        LevelManager manager = LevelManager.Instance;
        // The category is looked up again, so a button with no progress entry loads nothing.
        var c = manager.GetUserProgress().GetCategory(manager.Categories[button.categoryNumber].Id);
        if (c != null)
        {
            Debug.Log(string.Format("Go to category \"{0}\"", c.categoryID));
            LevelManager.currentCategoryID = c.categoryID;
            Application.LoadLevel("LevelSelector");
        }
    }
}
