/*
 * Drives a numbered page selector that shows a sliding window of page buttons, plus first, last,
 * previous and next controls. Init reads the window size from the collections config and must run
 * before RecalcPages, because the layout math depends on it. RecalcPages stores the total and
 * selected page and redraws the buttons. Clicks from the child buttons go through OnClickItem,
 * which clamps the page, redraws, and raises OnPrevPage or OnNextPage depending on direction. The
 * first and last jumps instead reset state through RecalcPages and raise OnPageFirst or
 * OnPageLast.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.UI.Components.Collection
{
    public class Pagination : MonoBehaviour
    {
        private int pageCount;
        private int currentPage;
        /// <summary>
        /// Number of visible numbered buttons in the window; it stays zero until Init runs.
        /// </summary>
        private int countItems;

        [SerializeField] private PaginationItem FirstElement;
        [SerializeField] private PaginationItem LastLement;
        [SerializeField] private PaginationItem prevPage;
        [SerializeField] private PaginationItem nextPage;
        [SerializeField] private List<PaginationItem> items;

        public event Action<int> OnNextPage;
        public event Action<int> OnPrevPage;
        public event Action OnPageFirst;
        public event Action OnPageLast;

        public void Init(bool previewMode)
        {
            countItems = GameController.ConfigManager.CollectionsConfig.countViewpages;
            
            for (int i = 0; i < countItems; i++)
            {
                items[i].gameObject.SetActive(true);
            }

            for (int i = countItems; i < items.Count; i++)
            {
                items[i].gameObject.SetActive(false);
            }
            
        }
        
        private void Awake()
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].OnClickItem += OnClickItem;
            }
            prevPage.OnPrevPage += OnPrevPageListener;
            nextPage.OnNextPage += OnNextPageListener;
            FirstElement.OnFirstElement += OnFirstElementListener;
            LastLement.OnLastElement += OnLastElementListener;
        }
        
        private void OnLastElementListener()
        {
            // RecalcPages updates currentPage directly, so this jump raises OnPageLast but never
            // OnNextPage.
            RecalcPages(pageCount, pageCount);
            OnPageLast.SafeInvoke();
        }

        private void OnFirstElementListener()
        {
            RecalcPages(pageCount, 1);
            OnPageFirst.SafeInvoke();
        }

        private void OnPrevPageListener()
        {
            // Steps back a whole window, and OnClickItem clamps the result to 1; e.g. page 7 with
            // a window of 5 gives 2.
            OnClickItem(currentPage - countItems);
        }

        private void OnNextPageListener()
        {
            // Steps forward a whole window; any overshoot is handled by OnClickItem.
            OnClickItem(currentPage + countItems);
        }

        public void RecalcPages(int countPages, int currentPage)
        {
            FirstElement.Init(1, false);
            LastLement.Init(countPages, false);

            pageCount = countPages;
            this.currentPage = currentPage;

            InitItems(currentPage);
        }
        
        private void InitItems(int selectedPage)
        {
            // With five or fewer pages, every page gets its own button and all four navigation
            // controls are hidden.
            if (pageCount > 5)
            {
                // Example with 20 pages, a window of 5 and page 5 selected: first is shown (5 >
                // 4), prev is hidden (5 > 5 fails), next is shown (5 <= 15) and last is shown (5
                // <= 16).
                FirstElement.gameObject.SetActive(selectedPage > countItems -1);
                prevPage.gameObject.SetActive(selectedPage > countItems);
                nextPage.gameObject.SetActive(selectedPage <= pageCount - countItems);
                LastLement.gameObject.SetActive(selectedPage <= pageCount - countItems + 1);
                
                if (selectedPage <= countItems)
                {
                    // Near the start the window begins at 1, except when page 3 is selected, where
                    // it begins at 2 (pages 2 to 6 for a window of 5).
                    int startPage = (selectedPage == 3) ? 2 : 1;
                    
                    for (int i = 0; i < countItems; i++)
                    {
                        int p = startPage++;
                        items[i].Init(p, p == selectedPage);
                    }
                    
                    for (int i = countItems; i < items.Count; i++)
                    {
                        items[i].gameObject.SetActive(false);
                    }
                } else if (selectedPage > pageCount - countItems)
                {
                    // Near the end, with 20 pages and a window of 5, selecting 16 shows 15 to 19,
                    // and selecting 17 to 20 shows 16 to 20.
                    int startPage = (selectedPage == pageCount - (countItems - 1)) ? pageCount - (countItems) : 
                        pageCount - countItems + 1;
                    for (int i = 0; i < countItems; i++)
                    {
                        int p = startPage++;
                        items[i].Init(p, p == selectedPage);
                    }
                    
                    for (int i = countItems; i < items.Count; i++)
                    {
                        items[i].gameObject.SetActive(false);
                    }
                } else
                {
                    // In the middle, the window begins one page before the selection; e.g. page 8
                    // shows 7 to 11.
                    FillPageList(selectedPage);
                }
            }
            else
            {
                FirstElement.gameObject.SetActive(false);
                prevPage.gameObject.SetActive(false);
                nextPage.gameObject.SetActive(false);
                LastLement.gameObject.SetActive(false);


                for (var i = pageCount; i < items.Count; i++)
                {
                    items[i].gameObject.SetActive(false);
                }

                for (int i = 0; i < pageCount; i++)
                {
                    // Guards against more pages than there are buttons in the list.
                    if (i < items.Count)
                    {
                        items[i].gameObject.SetActive(true);
                        items[i].Init(i + 1, i + 1 == selectedPage);
                    }
                }
            }
        }

        private void FillPageList(int page)
        {
            int start = page - 1;
            
            for (int i = 0; i < countItems; i++)
            {
                int p = start++;
                items[i].Init(p, p == page);
            }
        }
        
        public void OnClickItem(int page)
        {
            // A page past the end is reduced by one only, not clamped to pageCount.
            if (page > pageCount)
            {
                page -= 1;
            }

            if (page < 1)
            {
                page = 1;
            }
            InitItems(page);

            // Direction is measured against the page before this click, because currentPage is
            // only updated afterwards; clicking the current page raises neither event.
            if (currentPage > page)
            {
                OnPrevPage.SafeInvoke(page);
            }
            if (currentPage < page)
            {
                OnNextPage.SafeInvoke(page);
            }

            currentPage = page;
        }
        
        void OnDestroy()
        {
            // Skips unsubscribing when the items list was never assigned.
            if (items != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    items[i].OnClickItem -= OnClickItem;
                }
            }

            prevPage.OnPrevPage -= OnPrevPageListener;
            nextPage.OnNextPage -= OnNextPageListener;
            FirstElement.OnFirstElement -= OnFirstElementListener;
            LastLement.OnLastElement -= OnLastElementListener;
        }
        
        /// <summary>
        /// The last page set by a click or by RecalcPages.
        /// </summary>
        public int CurrentPage => currentPage;
    }
}
