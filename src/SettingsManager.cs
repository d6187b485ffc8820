/*
 * Holds values set in the inspector for other scripts: particle and shape colors, shape material
 * and collider settings, sounds and the strings that make up analytics event names. Instance loads
 * the "SettingsManagerPrefab" resource on first use and caches its SettingsManager component. It
 * reads values from the prefab asset itself without instantiating it into a scene, so changes made
 * in a scene copy are not seen through Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class SettingsManager : MonoBehaviour
{

    #region Colors
    public Color ParticleGreen;
    public Color ParticleRed;
    public Color ParticleBlue;
    public Color ParticleYellow;
    public Color ParticleCyan;
    public Color ParticleMagenta;
    public Color ParticleBlack;
    public Color ParticleWhite;

    public Color ShapeGreen;
    public Color ShapeRed;
    public Color ShapeBlue;
    public Color ShapeYellow;
    public Color ShapeCyan;
    public Color ShapeMagenta;
    public Color ShapeBlack;
    public Color ShapeWhite;

    #endregion
    #region ShapeColliderSettings

    public float ShapeWidth;
    public float DecoWidth;

    public Color DecoColor;
    public string UniversalColliderLayer = "UniversalCollider";
    public string BlotTriggerLayer = "BlotTrigger";

    public Material ShapeDefaultMaterial;
    public Material ShapeEffectMaterial;

    public Material DecoShapeMaterial;
    public Material DecoEffectMaterial;

    public PhysicsMaterial2D ShapePhysicsMaterial;

    #endregion
    #region Sound Settings

    public AudioClip levelComplitionSound;
    public AudioClip buttonClickSound;
    public AudioClip projectorClick;

    #endregion
    #region Analytic Settings
    #region Events
    /// <summary>
    /// These strings are parts of event names; LevelManager.BuildOpenCategoryEvent, for example,
    /// joins AnalyticsCategoriesEvent, AnalyticsOpenEvent and a category Id with colons.
    /// </summary>
    public string AnalyticsLevelEvent = "Levels";
    public string AnalyticsScenesEvent = "Scenes";
    public string AnalyticsCategoriesEvent = "Categories";
    public string AnalyticsResultTimeEvent = "Result Time";
    public string AnalyticsResultBlotsEvent = "Result Blots";
    public string AnalyticsRestartEvent = "Restart";
    public string AnalyticsCompleteEvent = "Complete";
    public string AnalyticsPerfectEvent = "Perfect";
    public string AnalyticsSuperPerfectEvent = "Super Perfect";
    public string AnalyticsOpenEvent = "Open";

    public string DidUserVoteKey = "did vote";
    public string AnalyticsRateEvent = "Rate";
    public string AnalyticsRateAvgEvent = "avg";

    public string UserEvent = "User";
    public string RateMeEvent = "Rate Me";
    public string MoreGamesEvent = "More Games";
    public string CreditsEvent = "Credits";
    public string OpenStoreEvent = "Open Store";
    public string AchivementsListEvent = "Achievements List";
    public string CloudConflictEvent = "CloudConflict";
    public string HintEvent = "Hint";
    public string EcomEvent = "Ecom";

    public string GetFreeHintEvent = "Get Free Hint";
    public string BuyProEvent = "Buy PRO";
    public string UpgradeToProEvent = "Upgrade to PRO";
    public string RestoreEvent = "Restore";

    public string CompletedEvent = "Completed";
    public string SuccessEvent = "Succes";
    public string FailEvent = "Fail";
    #endregion 
    #endregion

    /// <summary>
    /// Once set, this stays set, because nothing in this class clears it.
    /// </summary>
    private static SettingsManager _instance = null;

    /// <summary>
    /// Unity creates MonoBehaviours itself, so the private constructor only stops other code from
    /// calling new.
    /// </summary>
    private SettingsManager() { }

    public static SettingsManager Instance
    {
        get
        {
            if (_instance != null)
                return _instance;

            //Load
            var prefab = Resources.Load("SettingsManagerPrefab", typeof(GameObject)) as GameObject;
            // A missing prefab logs an error and returns null without caching anything, so every
            // later call tries the load again.
            if (!prefab)
            {
                Debug.LogError("No settinbgs manger WTF");
                return null;
            }

            // If the prefab lacks the component, null is stored and the next call loads again.
            _instance = prefab.GetComponent<SettingsManager>();
            return _instance;
        }
    }
}
