/*
 * One tile in a customization list. It tints its icon for colour elements and shows an "equipped"
 * label when the element appears in the applied list it was given. A click passes the tile's index
 * to the owner's callback and plays a sound chosen by element type. Init subscribes to the click
 * listener and registers a tutorial target. Destroy unsubscribes and drops the callback.
 */
using Assets.Scripts.Game.CarCustomization;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.GameAnalytics;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    [RequireComponent(typeof(AspectRatioFitter))]
    public class CustomizationRenderer : MonoBehaviour
    {
        [SerializeField]
        private Image ColoredIcon;

        [SerializeField]
        private GameObject equippedLabel;

        /// <summary>
        /// Set by Init. The tile reads it for drawing, matching against the applied list and
        /// choosing the click sound.
        /// </summary>
        private CustomizeElement element;
        private int index;
        private Action<int, bool, bool> clickAction;

        private bool isSelect;

        /// <summary>
        /// Holds the caller's list reference. The label is recomputed only in Init and
        /// UpdateElement.
        /// </summary>
        private List<CanCustomizeElement> applyedElements;
        private List<CanCustomizeElement> purchasedElements;

        [SerializeField]
        private PointerClickListener clickListener;

        [SerializeField]
        private TutorTargetButton tutorElem;

        /// <summary>
        /// Setting this also shows or hides the equipped label, so the flag and the label always
        /// agree.
        /// </summary>
        public bool IsSelect
        {
            get
            {
                return isSelect;
            }

            set
            {
                isSelect = value;
                equippedLabel.SetActive(value);
            }
        }

        public int Index
        {
            get
            {
                return index;
            }
        }

        public CustomizeElement Element
        {
            get
            {
                return element;
            }
        }

        public void Init(CustomizeElement element, int index, List<CanCustomizeElement> applyedElements, Action<int, bool, bool> clickAction)
        {
            this.element = element;
            this.index = index;
            this.clickAction = clickAction;
            this.applyedElements = applyedElements;
            // This handler is removed again in Destroy.
            clickListener.onClick += OnClickItem;
            DrawElement();

            // Each tile gets its own tutorial target ID; for index 3 it is
            // "Tutor_Customize_Elem_3".
            tutorElem.ID = string.Format("Tutor_Customize_Elem_{0}", index);
            tutorElem.Init();
            // Resets the scale to 1.
            GetComponent<RectTransform>().localScale = Vector3.one;
        }

        public void UpdateElement(List<CanCustomizeElement> applyedElements)
        {
            this.applyedElements = applyedElements;
            DrawElement();
        }

        /// <summary>
        /// Only colour elements get a tint, with alpha forced to 1 so a translucent configured
        /// colour still draws solid. Other types keep the icon's current look.
        /// </summary>
        private void DrawElement()
        {
            switch (element.type)
            {
                case CustomizeType.Color:
                    CustomColor customColor = element as CustomColor;
                    Color color = customColor.Color;
                    ColoredIcon.color = new Color(color.r, color.g, color.b, 1f);
                    break;
            }
            IsSelect = isApplyedElement(element);
        }

        /// <summary>
        /// An element counts as applied when an entry matches both its id and its type.
        /// </summary>
        private bool isApplyedElement(CustomizeElement element)
        {
            CanCustomizeElement applyedElement = applyedElements.FirstOrDefault(item => item.id == element.id && item.type == element.type);
            if (applyedElement != null)
            {
                return true;
            }

            return false;
        }

        public void OnClickItem()
        {
            OnOkClick();
        }
        /// <summary>
        /// The callback gets the tile index, then true and false. The sound plays only when a
        /// callback is set.
        /// </summary>
        private void OnOkClick()
        {
            if (clickAction != null)
            {
                clickAction(Index, true, false);
                SetSound(true, element.type);
            }
        }

        /// <summary>
        /// BodyDetail plays the custom-apply sound, and Color and UniqueTexture play the colour
        /// sound. Any other type logs an error and plays nothing. Passing false plays nothing.
        /// </summary>
        public void SetSound(bool isUse, CustomizeType Type)
        {
            if (isUse)
            {
                switch (Type)
                {
                    case CustomizeType.BodyDetail:
                        SoundsController.instance.PlaySound(SoundEvent.applyCustom);
                        break;
                    case CustomizeType.Color:
                    case CustomizeType.UniqueTexture:
                        SoundsController.instance.PlaySound(SoundEvent.applyColor);
                        break;
                    default:
                        Debug.LogError("No sound for this type of customize " + Type);
                        break;
                }
            }
        }

        public void Destroy()
        {
            clickAction = null;
            clickListener.onClick -= OnClickItem;
        }
    }
}
