/*
 * A page button in a pagination strip. The inspector flags make it a previous, next, first or last
 * button; with none of them set it is a numbered page. A click on an unselected numbered item
 * selects it, raises OnClickItem with its page number and switches it to the larger font. A
 * navigation button raises its own event instead. Previous and next buttons keep the fixed symbol,
 * while first and last items take a number from Init.
 */
using System;
using Assets.Scripts.Game.Locale;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Components.Collection
{
    public class PaginationItem : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private int defaultFontSize;
        [SerializeField] private int selectedFontSize;
        [SerializeField] private string extremeSymbol;
        
        [SerializeField] private UILocale Label;
        
        private bool isSelected;
        [SerializeField] private bool isPrevPage;
        [SerializeField] private bool isNextPage;
        [SerializeField] private bool isFirstElement;
        [SerializeField] private bool isLastElement;
        
        public event Action OnNextPage;
        public event Action OnPrevPage;
        public event Action OnFirstElement;
        public event Action OnLastElement;

        public event Action<int> OnClickItem;
        private int page;

        /// <summary>
        /// Previous and next buttons show the fixed symbol instead of a number, so their label is
        /// set once here and Init returns early for them.
        /// </summary>
        private void Awake()
        {
            if (isPrevPage || isNextPage)
            {
                Label.SetParams(extremeSymbol);
            }
        }

        public void Init(int page, bool selected)
        {
            if (isPrevPage || isNextPage)
            {
                return;
            }
            
            this.page = page;
            Label.SetParams(this.page);
            isSelected = selected;
            UpdateFontSize();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A click on a selected item does nothing, whatever kind of button it is. Only the
            // IsSelected setter can clear the selection.
            if (IsSelected)
            {
                return;
            }

            if (!isNextPage && !isPrevPage && !isFirstElement && !isLastElement)
            {
                // Selected items have already returned above, so this toggle always turns
                // selection on.
                isSelected = !isSelected;
                OnClickItem.SafeInvoke(page);
                UpdateFontSize();
            }
            else if (isNextPage)
            {
                OnNextPage.SafeInvoke();
            }
            else if (isPrevPage)
            {
                OnPrevPage.SafeInvoke();
            }
            else if (isFirstElement)
            {
                OnFirstElement.SafeInvoke();
            }
            else if (isLastElement)
            {
                OnLastElement.SafeInvoke();
            }
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                UpdateFontSize();
            }
        }

        public void UpdateFontSize()
        {
            Label.CachedText.fontSize = IsSelected ? selectedFontSize : defaultFontSize;
        }

        public int Page => page;
        /// <summary>
        /// Replaces the page number on the label with the fixed symbol, for example on a first or
        /// last item after Init has written its number.
        /// </summary>
        public void SetExtremum()
        {
            Label.SetParams(extremeSymbol);
        }
    }
}
