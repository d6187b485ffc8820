/*
 * Holds the ordered list of level categories, tracks the current category and level in static
 * fields, moves between level scenes and keeps the player's progress. Progress is read from
 * PlayerPrefs in Awake and passed through ValidateProgress. UpdateLevelProgress changes it when a
 * level is finished, and it is written back as Base64 of UTF-8 JSON. Instance finds a LevelManager
 * already in the scene or instantiates the "LevelManager" resource prefab, and Awake destroys
 * duplicates so that one object survives scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// These are static, so they keep their values across scene loads apart from any instance;
    /// GoToLevel writes them and GoToNextLevel reads them to find the current position.
    /// </summary>
    public static string currentCategoryID = "categ_1";
    public static string currentLevelID = "tutorial-1";

    #region Fields
    /// <summary>
    /// Resources path that Instance loads when no LevelManager exists in any loaded scene.
    /// </summary>
    private const string prefabPath = "LevelManager";

    private static LevelManager _instance;

    /// <summary>
    /// Loaded and validated in Awake, replaced or changed by UpdateLevelProgress, MergeProgress and
    /// GetUserProgress, and persisted by SaveUserProgress.
    /// </summary>
    private UserProgress userProgress;
    #endregion

    #region Properties

    /// <summary>
    /// The order is the progression: the next level is the next entry in a category's Levels, and
    /// the category to unlock is the next entry here.
    /// </summary>
    public List<Category> Categories = new List<Category>();

    #endregion

    /// <summary>
    /// Linear search by Id that returns the first match, or null when no category has that Id.
    /// </summary>
    public Category GetCategory(string categoryId)
    {
        var categoryIndex = Categories.FindIndex(cat => cat.Id == categoryId);
        if (categoryIndex >= 0)
            return Categories[categoryIndex];
        return null;
    }

    /// <summary>
    /// Same lookup, but it also returns the index in Categories through number, which is -1 when
    /// nothing matches.
    /// </summary>
    public Category GetCategory(string categoryId, out int number)
    {
        number = Categories.FindIndex(cat => cat.Id == categoryId);
        if (number >= 0)
            return Categories[number];
        return null;
    }

    /// <summary>
    /// Скорей всего избыточно.
    /// </summary>
    public LevelInfo GetLevelInfo(string levelId, out Category category, out int number)
    {
        // Matches levelId against each level's Scene, so levelId is a scene name; the first match
        // in category order wins. For example, the third level of the second category gives that
        // category and number 2.
        for (int i = 0; i < Categories.Count; i++)
        {
            for (int c = 0; c < Categories[i].Levels.Count; c++)
            {
                if (Categories[i].Levels[c].Scene == levelId)
                {
                    category = Categories[i];
                    number = c;
                    return Categories[i].Levels[c];
                }
            }
        }
        // No level matched: both outputs are cleared, and callers get null and -1.
        category = null;
        number = -1;
        return null;
    }

    #region Singletone implementation

    private static object _lock = new object();
    /// <summary>
    /// While true, Instance logs a warning and returns null instead of finding or creating an
    /// object.
    /// </summary>
    private static bool applicationIsQuitting = false;

    public static LevelManager Instance
    {
        get
        {
            if (applicationIsQuitting)
            {
                Debug.LogWarning("[Singleton] Instance '" + typeof(LevelManager) +
                    "' already destroyed on application quit." +
                    " Won't create again - returning null.");
                return null;
            }

            // Double-checked locking: the outer test skips the lock once an instance exists, and
            // the inner test catches an instance set while waiting for the lock.
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = FindObjectOfType(typeof(LevelManager)) as LevelManager;

                        // With more than one LevelManager loaded it only logs an error and returns
                        // the one FindObjectOfType picked, without marking it persistent.
                        if (FindObjectsOfType(typeof(LevelManager)).Length > 1)
                        {
                            Debug.LogError("[Singleton] Something went really wrong " +
                                " - there should never be more than 1 singleton!" +
                                " Reopenning the scene might fix it.");
                        }
                        else if (_instance == null)
                        {
                            // None in the scene: the prefab is spawned, and _instance is assigned
                            // by the new object's Awake, which Unity runs during Instantiate when
                            // the object is active.
                            UnityEngine.Object prefab = Resources.Load(prefabPath);

                            var singleton = Instantiate(prefab) as GameObject;
                            DontDestroyOnLoad(singleton);

                            singleton.name = "(singleton) " + typeof(LevelManager).ToString();

                            Debug.Log("[Singleton] An instance of " + typeof(LevelManager) +
                                " is needed in the scene, so '" + singleton +
                                "' was created with DontDestroyOnLoad.");
                        }
                        else
                        {
                            // DontDestroyOnLoad acts on root objects, so the root is marked and
                            // the whole hierarchy holding this component survives.
                            DontDestroyOnLoad(_instance.transform.root.gameObject);
                        }
                    }
                    else
                    {
                        Debug.Log("[Singleton] Using instance already created: " +
                            _instance.gameObject.name);
                    }
                }
            }

            return _instance;
        }
    }

    public virtual void Awake()
    {
        // A second copy, such as one placed in a scene that is loaded again, removes itself at
        // once so the persistent copy keeps its state.
        if (_instance != null && _instance != this)
        {
            DestroyImmediate(gameObject); // immediate needed for new loading level settings
            return;
        }

        _instance = this;
        DontDestroyOnLoad(_instance.gameObject);

        // Categories must already hold at least one entry here, because ValidateProgress reads
        // Categories[0].
        userProgress = ValidateProgress(LoadUserProgress());
    }



    #endregion

    #region Navigation API

    public bool GoToNextLevel()
    {
        // Position comes from the static IDs. With three levels and the current level at index 1,
        // index 2 exists, so it loads that level and returns true; at index 2 it loads the
        // CategorySelector scene and returns false.
        var categoryIndex = Categories.FindIndex(categ => categ.Id == currentCategoryID);
        var currLevelIndex = Categories[categoryIndex].Levels.FindIndex(li => li.Scene == currentLevelID);

        if (Categories[categoryIndex].Levels.Count > currLevelIndex + 1)
        {
            GoToLevel(Categories[categoryIndex].Id, currLevelIndex + 1);
            return true;
        }
        else if (Categories.Count > categoryIndex + 1)
        {
            Application.LoadLevel("CategorySelector");
            return false;
        }
        Application.LoadLevel("CategorySelector");
        return false;
    }

    /// <summary>
    /// Looks up the category by Id, stores the scene name of the level at levelNumber and loads it;
    /// levelNumber must be a valid index into that category's Levels.
    /// </summary>
    public void GoToLevel(string categoryID, int levelNumber)
    {
        currentCategoryID = categoryID;
        currentLevelID = Categories.Find(categ => categ.Id == currentCategoryID).Levels[levelNumber].Scene;
        Application.LoadLevel(currentLevelID);

        GA_Queue.ForceSubmit();
    }

    /// <summary>
    /// Same as the Id overload, but it takes the Category object directly and skips the lookup.
    /// </summary>
    public void GoToLevel(Category category, int levelNumber)
    {
        currentCategoryID = category.Id;
        currentLevelID = category.Levels[levelNumber].Scene;
        Application.LoadLevel(currentLevelID);

        GA_Queue.ForceSubmit();
    }

    #endregion

    #region Progress related API

    private const string PROGRESS_KEY = "PROGRESS";
    /// <summary>
    /// When set, ValidateProgress builds fresh progress that opens the first CategoriesOpenNumber
    /// categories instead of using the stored rules.
    /// </summary>
    public bool GodMode = false;
    /// <summary>
    /// Used only in god mode; 0 opens just the first category.
    /// </summary>
    public int CategoriesOpenNumber = 0;

    /// <summary>
    /// Stores the result for the level whose scene is levelId, then opens the next level in the
    /// same category. If it was the last level, it opens the following category instead. It saves
    /// in both cases.
    /// </summary>
    public void UpdateLevelProgress(string levelId, LevelProgress progress)
    {
        Category category;
        int number;
        GetLevelInfo(levelId, out category, out number);

        userProgress.UpdateProgressLevel(category.Id, number, progress);
        if (category.Levels.Count > number + 1)
        {
            userProgress.OpenLevel(category.Id, number + 1);
        }
        else
        {
            var categoryIndex = Categories.FindIndex(cat => cat == category);
            if (Categories.Count > categoryIndex + 1)
            {
                // Only when OpenCategory returns true does it send the open-category event and
                // pass the new category's Id to CategorySelectorController under
                // AnimateCategoryKey.
                if (userProgress.OpenCategory(Categories[categoryIndex + 1].Id))
                {
                    GA.API.Design.NewEvent(BuildOpenCategoryEvent(Categories[categoryIndex + 1].Id));
                    CategorySelectorController.SelectorParams = new Dictionary<string, object> { { CategorySelectorController.AnimateCategoryKey, Categories[categoryIndex + 1].Id } };
                }
            }
        }

        // Writes to PlayerPrefs and also hands the progress to SocialManager.
        SaveUserProgress();
    }

    public UserProgress ValidateProgress(UserProgress progress)
    {
        if (GodMode)
        {
            Debug.Log("Validate user progress with God mode");

            // Every level of each opened category is open, and a stored record at the same index
            // is merged in. With CategoriesOpenNumber 2 and a five-level category that has three
            // saved records, all five levels open and the first three keep their results.
            var godProgress = new UserProgress();
            if (CategoriesOpenNumber == 0)
            {
                godProgress.OpenCategory(Categories[0].Id);
            }
            else
            {
                for (int i = 0; i < CategoriesOpenNumber; i++)
                {
                    var categpry = Categories[i];

                    var newCatProgress = new CategoryProgress() { categoryID = categpry.Id };
                    var currentCat = progress.GetCategory(categpry.Id);

                    for (int lev_i = 0; lev_i < categpry.Levels.Count; lev_i++)
                    {
                        var newLevProgress = new LevelProgress() { isOpen = true };
                        if (currentCat != null && currentCat.LevelProgresses.Count > lev_i)
                        {
                            newLevProgress.Merge(currentCat.LevelProgresses[lev_i]);
                        }
                        newCatProgress.LevelProgresses.Add(newLevProgress);
                    }
                    godProgress.CategoryProgessList.Add(newCatProgress);
                }
            }

            return godProgress;
        }
        else
        {
            Debug.Log("Validate User Progress");

            // Normal path: the first category is always opened, every recorded category is
            // reopened and every recorded level is marked open.
            progress.OpenCategory(Categories[0].Id);
            foreach (var categState in progress.CategoryProgessList)
            {
                progress.OpenCategory(categState.categoryID);
                foreach (var levState in categState.LevelProgresses)
                {
                    levState.isOpen = true;
                }
            }

            // Progress whose version is "1.0" or "0", or whose EcomManager reports pro, gets the
            // pro flag, version "2.0" and a hint count of 0, and EcomManager grants pro. Once the
            // version is "2.0", the version test no longer matches on later validations.
            if (progress.version == "1.0" || progress.version == "0" || Singleton<EcomManager>.Instance.CheckIsProVersion())
            {
                Debug.Log("Payed version detected. Update to PRO");
                progress.isProVersion = true;
                progress.version = "2.0";
                progress.avaliableHintCount = 0;

                Singleton<EcomManager>.Instance.GiveProVersion();
            }

            return progress;
        }
    }


    /// <summary>
    /// With the default settings this yields "Categories:Open:categ_1" for the first category.
    /// </summary>
    public string BuildOpenCategoryEvent(string categoryID)
    {
        var settings = SettingsManager.Instance;
        return string.Format("{0}:{1}:{2}", settings.AnalyticsCategoriesEvent, settings.AnalyticsOpenEvent, categoryID);
    }

    #endregion

    #region User progress store API

    /// <summary>
    /// With no progress loaded, it clears the stored key and uses validated empty progress; nothing
    /// is saved here.
    /// </summary>
    public UserProgress GetUserProgress()
    {
        if (userProgress == null)
        {
            Debug.LogError("User is null progress. Drop user progress");
            DropUserProgress();
            userProgress = ValidateProgress(new UserProgress());
        }
        return userProgress;
    }

    public void SaveUserProgress()
    {
        SaveUserProgress(userProgress);

        Singleton<SocialManager>.Instance.SaveProgress(userProgress);
    }

    private void DropUserProgress()
    {
        PlayerPrefs.SetString(PROGRESS_KEY, null);
    }

    private UserProgress LoadUserProgress()
    {
        // A missing or empty stored string gives empty UserProgress, which Awake then validates.
        string progStr = PlayerPrefs.GetString(PROGRESS_KEY, null);

        if (string.IsNullOrEmpty(progStr))
        {
            return new UserProgress();
        }
        return BuildUserProgress(progStr);
    }

    private void SaveUserProgress(UserProgress progress)
    {
        // ToJSONObject text is encoded as UTF-8 bytes and then as Base64 into PlayerPrefs;
        // BuildUserProgress(string) reverses these steps.
        var progBytes = BuildUserProgressBytes(progress);
        var progrStr = System.Convert.ToBase64String(progBytes);
        PlayerPrefs.SetString(PROGRESS_KEY, progrStr);
        // Flushes PlayerPrefs to disk now rather than waiting for quit.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Null is ignored. The merged result is validated again so the same opening and pro rules
    /// apply to it.
    /// </summary>
    public void MergeProgress(UserProgress newProgress)
    {
        if (newProgress == null) return;
        userProgress.Merge(newProgress);
        userProgress = ValidateProgress(userProgress);
    }

    #endregion

    public static UserProgress BuildUserProgress(string base64String)
    {
        // Convert.FromBase64String throws FormatException on malformed text, and nothing here
        // catches it.
        var bytes = System.Convert.FromBase64String(base64String);
        return BuildUserProgress(bytes);
    }

    /// <summary>
    /// Decodes the whole array as UTF-8 text and parses it as JSON before building the progress.
    /// </summary>
    public static UserProgress BuildUserProgress(byte[] data)
    {
        string dataStr = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
        var jObj = new JSONObject(dataStr);
        return UserProgress.FromJObject(jObj);
    }

    public static byte[] BuildUserProgressBytes(UserProgress progress)
    {
        var jObj = progress.ToJSONObject();
        byte[] data = System.Text.Encoding.UTF8.GetBytes(jObj.ToString());
        return data;
    }
}
