/*
 * Puts the HorizontalScrollSnap on this object into infinite mode and logs its selection events at
 * error level. It remembers the page when a selection change starts. When the change ends, it logs
 * "swipeLeft" if the new page is higher and "swipeRight" otherwise, including the same page. It
 * then asks the snap to redistribute its pages.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace Assets.Scripts.UI.Components
{
 public class TestSnapController : MonoBehaviour
 {
     private HorizontalScrollSnap scrollSnap;
     private int oldPage;

     private void Awake()
     {
         scrollSnap = this.GetComponent<HorizontalScrollSnap>();
         scrollSnap._isInfinate = true;
     }
     
     
     public void OnSelectionChangeEvent()
     {
         Debug.LogError("on selection changed");
         oldPage = scrollSnap.CurrentPage;
     }
     
     public void OnSelectionPageChangeEvent(int page)
     {
         Debug.LogErrorFormat("on selection page {0} changed", page);
     }

     public void OnSelectionChangeEndEvent(int page)
     {
         Debug.LogErrorFormat("on selection page {0} end changed", page);
         if (oldPage < page)
         {
             Debug.LogError("swipeLeft");
         }
         else
         {
             Debug.LogError("swipeRight");    
         }

         scrollSnap.DistributePages();
     }
     
    
 }
}
