/*
 * Shows a single tooltip panel with a title and description near a screen position, and hides it
 * on demand, through the static Instance. Awake caches the first Canvas found in the scene and
 * starts with the panel hidden, so Show depends on that canvas being present.
 */
using TMPro;
using UnityEngine;

namespace Itemselect
{
    public class TooltipManager : MonoBehaviour
    {
        public static TooltipManager Instance;

        [SerializeField] private RectTransform tooltipPanel;
        [SerializeField] private TextMeshProUGUI titleText;
        [SerializeField] private TextMeshProUGUI descriptionText;
        [SerializeField] private Vector2 offset;

        private Camera _camera;
        private Canvas _rootCanvas;
        private RectTransform _canvasTransform;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }

            _camera = Camera.main;
            _rootCanvas = FindFirstObjectByType<Canvas>();

            Hide();
        }

        public void Show(string title, string description, Vector2 screenPosition)
        {
            if (tooltipPanel == null)
            {
                return;
            }

            titleText.text = title;
            descriptionText.text = description;
            tooltipPanel.gameObject.SetActive(true);

            // Converts the offset screen point into the canvas's local space. Overlay canvases
            // need a null camera, and other render modes use the canvas's world camera. For
            // example, with offset (10,-10), a pointer at (200,300) is converted from (210,290).
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                _rootCanvas.transform as RectTransform,
                screenPosition + offset,
                _rootCanvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : _rootCanvas.worldCamera,
                out Vector2 localPoint);

            tooltipPanel.localPosition = localPoint;
        }

        public void Hide()
        {
            if (tooltipPanel != null)
            {
                tooltipPanel.gameObject.SetActive(false);
            }
        }
    }
}
