using Itemselect;
using Path;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Signs
{
    /// <summary>
    /// Menu entry for one sign type: shows its sprite and the amount left, shows the tooltip while
    /// hovered, and places the sign on the lane it is dragged onto.
    /// </summary>
    public class SignUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private Image icon;
        [SerializeField] private TextMeshProUGUI amountText;

        private string _displayName;
        private string _description;
        private GameObject _worldPrefab;
        private int _amount;

        public int Amount
        {
            get => _amount;
            set
            {
                _amount = value;
                amountText.text = value.ToString();
            }
        }

        public void Init(string displayName, string description, Sprite sprite, int amount, GameObject worldPrefab)
        {
            _displayName = displayName;
            _description = description;
            _worldPrefab = worldPrefab;
            icon.sprite = sprite;
            Amount = amount;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            TooltipManager.Instance.Show(_displayName, _description, eventData.position);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            TooltipManager.Instance.Hide();
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Nothing moves while dragging, but the event system only starts a drag on a handler.
        }

        /// <summary>
        /// Places the sign on the nearest lane under the drop point, if any is close enough and
        /// some are left.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            Vector2 worldPosition = Camera.main.ScreenToWorldPoint(eventData.position);
            if (Amount <= 0 ||
                !Graph.Instance.GetNearestSegmentForPosition(worldPosition, out Segment segment, out float progress))
            {
                return;
            }

            SignPlaced signPlaced = Instantiate(_worldPrefab).GetComponent<SignPlaced>();
            signPlaced.Init(segment, progress, this);
            SignPlacedManager.Instance.Add(signPlaced);
            Amount--;
        }
    }
}
