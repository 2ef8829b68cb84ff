/*
 * Draws one leaderboard row of a SimpleRaceQuest: place number, gap to the racer ahead, name,
 * avatar and background. Init stores the quest and the place index, fills the row and records
 * which racer holds that place. Update refills the row every frame. When a different racer holds
 * the place, it reloads that racer's name and avatar and may report the move through
 * OnSwipeCallback. FillTo and FillFrom copy one tile's quest and index into another tile.
 */
using System;
using Assets.Scripts.Game.ImageLoader;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    class QuestRaceTile : QuestBaseTile
    {
        [SerializeField]
        private UILocale timeText;
        [SerializeField]
        private UILocale name;
        [SerializeField]
        private UILocale place;
        [SerializeField]
        private GameObject odd;
        [SerializeField]
        private GameObject even;
        [SerializeField]
        private GameObject me;
        
        /// <summary>
        /// Locale tokens: leaderToken is used for first place, timeToken for the gap of every other
        /// place, and playerNameToken for the player's own row.
        /// </summary>
        [SerializeField]
        private string leaderToken;
        [SerializeField]
        private string timeToken;
        [SerializeField]
        private string playerNameToken;
        /// <summary>
        /// The token for a rival's row; the rival's name is passed to it as a parameter.
        /// </summary>
        [SerializeField] 
        private string customNameToken = "DEBUG_JUST_TEXT";

        [SerializeField] 
        private Image avatar;
        
        /// <summary>
        /// The rating entry for the rival in this place; it stays unset while the player holds the
        /// place.
        /// </summary>
        private RatingUser racer;
        private SimpleRaceQuest currentQuest;

        private int index;
        /// <summary>
        /// The racer index last seen in this place; FillData compares it with the live value to
        /// notice changes in the order.
        /// </summary>
        private int oldRacerIndex;

        public Action<int, int> OnSwipeCallback;

        /// <summary>
        /// Stores the quest and place index and draws the row. It then records the current racer as
        /// the baseline for change detection and resets the scale to one.
        /// </summary>
        public override void Init(BaseQuest currentQuest, int i)
        {
            this.currentQuest = (SimpleRaceQuest) currentQuest;
            index = i;
            FillData();
            FillConstantPlaceData();
            oldRacerIndex = this.currentQuest.GetCurrentPlaces()[index].racerIndex;
            GetComponent<RectTransform>().localScale = Vector3.one;
        }

        /// <summary>
        /// For a rival, it looks up the entry in RatingConfig by racerIndex, shows the default
        /// avatar until a picture loads and passes the rival's name to the custom token. For the
        /// player, it uses the character avatar and the player name token.
        /// </summary>
        private void FillConstantPlaceData()
        {
            var currentPlace = currentQuest.GetCurrentPlaces()[index];
            
            if (!currentPlace.isPlayer)
            {
                var ratings = GameController.ConfigManager.RatingConfig.GetLocaleList();
                racer = ratings[currentPlace.racerIndex];

                avatar.sprite = GameController.IconsManager.GetIcon("avatar_default");
                LoadPicture();
                
                name.SetNewToken(customNameToken);
                name.SetParams(new object[] {racer.name});
            }
            else
            {
                name.SetNewToken(playerNameToken);
                avatar.sprite = GameController.IconsManager.GetIcon("avatar_character");
                
            }
        }

        /// <summary>
        /// Redraws the values that can change during a race. It also checks whether a different
        /// racer now holds this place.
        /// </summary>
        private void FillData()
        {
            var currentPlace = currentQuest.GetCurrentPlaces()[index];
            
            // Places are shown starting from 1, so index 0 is shown as place 1.
            place.SetParams(new object[] {index + 1});

            if (index == 0)
            {
                timeText.SetNewToken(leaderToken);
            }
            else
            {
                timeText.SetNewToken(timeToken);
                // The gap to the racer one place ahead is split by 1000. For example, a difference
                // of 2345 passes 2 and 345.
                var diff = currentPlace.currentTime-currentQuest.GetCurrentPlaces()[index-1].currentTime;
                timeText.SetParams(new object[] {diff/1000, diff%1000});
            }

            if (currentPlace.isPlayer)
            {
                me.SetActive(true);
                even.SetActive(false);
                odd.SetActive(false);
            }
            else
            {
                me.SetActive(false);
                // Rivals alternate backgrounds by place number: index 0 is place 1 and gets odd,
                // index 1 is place 2 and gets even.
                var isOdd = (index + 1) % 2 > 0;
                odd.SetActive(isOdd);
                even.SetActive(!isOdd);
            }

            var currentPlaces = currentQuest.GetCurrentPlaces();
            if (oldRacerIndex != currentPlaces[index].racerIndex)
            {
                var newIndex = index;
                var oldIndex = -1;
                // Finds where the racer who used to hold this place is now. If that racer is not
                // found, oldIndex stays -1.
                for (var i = 0; i < currentPlaces.Count; i++)
                {
                    if (currentPlaces[i].racerIndex == oldRacerIndex)
                    {
                        oldIndex = i;
                    }
                }

                oldRacerIndex = currentPlaces[index].racerIndex;
                FillConstantPlaceData();
                // The callback fires only when the previous occupant is now further down the list.
                // For example, if place 2's old racer is now at index 4, it sends (2, 4).
                if (newIndex < oldIndex)
                {
                    OnSwipeCallback.SafeInvoke(newIndex, oldIndex);
                }
            }
        }

        private void Update()
        {
            if (currentQuest!=null)
                FillData();
        }

        /// <summary>
        /// Requests the rival's picture only when a picture key is set; otherwise the default
        /// avatar stays.
        /// </summary>
        private void LoadPicture()
        {
            if (!string.IsNullOrEmpty(racer.picture))
            {
                ImageLoader.Instance.LoadPicture(racer.picture, LoadImageListener);
            }
        }

        /// <summary>
        /// The default sprite is replaced only once loading reports Loaded and the avatar Image
        /// still exists.
        /// </summary>
        private void LoadImageListener(ImageStatus status)
        {
            if (status == ImageStatus.Loaded && avatar != null)
            {
                avatar.sprite = ImageLoader.Instance.GetPicture(racer.picture);
            }
        }

        public void SetSwipeCallback(Action<int, int> onSwipe)
        {
            OnSwipeCallback = onSwipe;
        }

        /// <summary>
        /// Copies this tile's quest and place into the QuestRaceTile on the given object; if that
        /// object has no QuestRaceTile, nothing happens.
        /// </summary>
        public void FillTo(GameObject go)
        {
            var tile = go.GetComponent<QuestRaceTile>();
            
            if(tile == null)
                return;
            
            tile.FillFrom(this);
        }

        /// <summary>
        /// Takes the quest and index from another tile through Init. If that tile has a
        /// LayoutElement, this tile is also resized to its preferred width and height.
        /// </summary>
        public void FillFrom(QuestRaceTile questRaceTile)
        {
            this.Init(questRaceTile.currentQuest, questRaceTile.index);
            
            var layout = questRaceTile.GetComponent<LayoutElement>();
            if (layout != null)
            {
                gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, layout.preferredWidth);
                gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, layout.preferredHeight);
            }
        }
    }
}
