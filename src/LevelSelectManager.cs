using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections.Generic;

public class LevelSelectManager : MonoBehaviour
{
    [SerializeField] private List<LevelConfig> levels = new();
    [SerializeField] private Transform contentRoot;
    [SerializeField] private GameObject levelButtonPrefab;

    // - BACK BUTTON -
    [Header(" Back Button")]
    [SerializeField] private Button backButton;

    private string lastLoadedLevel;

    // ---- PlayerPrefs Keys ----
    private const string LastLevelKey = "LastLoadedLevel";

    private void Awake()
    {
        // Read back, since loading a level's scene replaces this panel.
        lastLoadedLevel = PlayerPrefs.GetString(LastLevelKey);
        backButton.onClick.AddListener(Hide);
        BuildUI();
        // Panel starts inactive until Show() is called.
        gameObject.SetActive(false);
    }

    private void BuildUI()
    {
        // Clear any pre-existing children
        foreach (Transform child in contentRoot)
            Destroy(child.gameObject);

        foreach (var levelConfig in levels)
        {
            var buttonGO = Instantiate(levelButtonPrefab, contentRoot);

            // Force visibility — the prefab may be authored with a disabled root or a 0-alpha background.
            EnsureVisible(buttonGO);

            // Get components from prefab (structure unchanged)
            var button     = buttonGO.GetComponentInChildren<Button>();
            var labelText  = buttonGO.GetComponentInChildren<TextMeshProUGUI>(true);
            // Only the first child is searched for the preview Image, so the prefab needs at least
            // one child, and an Image on the root, such as the button background, keeps its
            // sprite.
            var icon       = buttonGO.transform.GetChild(0)
                                        .GetComponentInChildren<Image>(true);

            // Assign values
            if (labelText != null)
                labelText.text = levelConfig.levelName;

            if (icon != null)
                icon.sprite = levelConfig.previewIcon;

            button.enabled = true;
            button.interactable = !levelConfig.isLocked;

            button.onClick.AddListener(() =>
            {
                LoadLevel(levelConfig);
            });
        }
    }

    /// <summary>
    /// Walks the hierarchy and forces every GameObject and Graphic component visible.
    /// Catches prefabs where the button root or its child image/label was disabled in the editor.
    /// </summary>
    private static void EnsureVisible(GameObject go)
    {
        if (!go.activeSelf) go.SetActive(true);
        foreach (var graphic in go.GetComponentsInChildren<Graphic>(true))
        {
            graphic.enabled = true;
            var col = graphic.color;
            // Only alpha is raised; the colour's RGB is kept.
            if (col.a < 1f) { col.a = 1f; graphic.color = col; }
        }
    }

    private void LoadLevel(LevelConfig config)
    {
        // The lock state is checked again at click time because interactable is set only when the
        // buttons are built.
        if (config.isLocked) return;

        if (string.IsNullOrEmpty(config.sceneName))
        {
            Debug.LogWarning($"Level '{config.levelName}' does not have a Scenename.");
            return;
        }

        lastLoadedLevel = config.sceneName;
        PlayerPrefs.SetString(LastLevelKey, lastLoadedLevel);
        PlayerPrefs.Save();
        SceneManager.LoadScene(config.sceneName);
    }

    public void LoadLastLevel()
    {
        // 1. try last load
        if (!string.IsNullOrEmpty(lastLoadedLevel))
        {
            var match = levels.Find(l => l.sceneName == lastLoadedLevel);
            // A remembered level that is now locked or missing from the list falls through to the
            // first unlocked one.
            if (match != null && !match.isLocked)
            {
                SceneManager.LoadScene(lastLoadedLevel);
                return;
            }
        }

        // 2. if null try first unlocked level
        var firstUnlocked = levels.Find(l => !l.isLocked && !string.IsNullOrEmpty(l.sceneName));
        if (firstUnlocked != null)
        {
            lastLoadedLevel = firstUnlocked.sceneName;
            // As in LoadLevel, the choice is written to PlayerPrefs and saved before the scene changes.
            PlayerPrefs.SetString(LastLevelKey, lastLoadedLevel);
            PlayerPrefs.Save();
            SceneManager.LoadScene(lastLoadedLevel);
            return;
        }

        // 3. nothing found
        Debug.LogWarning("LoadLastLevel: No levelfound.");
    }

    public void Show()  => gameObject.SetActive(true);
    public void Hide()  => gameObject.SetActive(false);
}
