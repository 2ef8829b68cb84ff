using System;
using Assets.Scripts.Game.Locale;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;


namespace Assets.Scripts.UI.Components
{
    internal class NotificationController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        enum CurrentState
        {
            Hided = 0,
            Show = 1,
            Idle = 2,
            Hide = 3,
        }

        public static NotificationController instance { get; private set; }

        private RectTransform rectTransformComponent;

        [SerializeField]
        private UILocale text;

        [SerializeField] 
        private float showTime;
        [SerializeField] 
        private float idleTime;

        private CurrentState currentState;
        private float maxY; // anchored

        private float timer; // timer from current state
        private float maxTimer; // timer for current state
        private List<string> tokens = new List<string>();
        private List<object[]> parameters = new List<object[]>();

        [SerializeField]
        private float identityTimerMax = 5f;
        private float identityTimer;
        private string lastToken;
        private object[] lastParameters;

        private Vector2 pointer;

        private void Awake()
        {
            instance = this;
            rectTransformComponent = GetComponent<RectTransform>();
            maxY = rectTransformComponent.anchoredPosition3D.y;
            
            SetState(CurrentState.Hided, true);
        }

        public void Show(string token, object[] parameters = null)
        {
            if (currentState != CurrentState.Hided)
            {
                if (token == lastToken
                    && parameters == null && lastParameters == null)
                {
                    return;
                }

                this.tokens.Add(token);
                this.parameters.Add(parameters);
            }
            else
            {
                if (token == lastToken
                    && parameters == null && lastParameters == null
                    && identityTimer >= 0)
                {
                    return;
                }

                SetState(CurrentState.Show);

                this.text.SetNewToken(token);
                this.text.SetParams(parameters);

                lastToken = token;
                lastParameters = parameters;

                identityTimer = identityTimerMax;
            }
        }

        void Update()
        {
            switch (currentState)
            {
                case CurrentState.Hided:
                    break;

                case CurrentState.Show:
                    MoveUp();
                    break;

                case CurrentState.Idle:
                    timer += Time.deltaTime;
                    if (timer >= this.maxTimer)
                    {
                        SetState(CurrentState.Hide);
                    }
                    break;

                case CurrentState.Hide:
                    MoveDown();
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (identityTimer >= 0)
            {
                identityTimer -= Time.deltaTime;
            }

        }

        private void MoveDown()
        {
            timer += Time.deltaTime;
            var percent = this.timer / this.maxTimer;
            if (percent > 1)
            {
                percent = 1;
            }

            var y = Mathf.Lerp(0, maxY, 1f - percent);
            rectTransformComponent.anchoredPosition3D = new Vector2(rectTransformComponent.anchoredPosition3D.x, y);

            if (percent >= 1)
            {
                this.SetState(CurrentState.Hided);
            }
        }

        private void MoveUp()
        {
            timer += Time.deltaTime;
            var percent = this.timer/this.maxTimer;
            if (percent > 1)
            {
                percent = 1;
            }

            var y = Mathf.Lerp(0, maxY, percent);
            rectTransformComponent.anchoredPosition3D = new Vector2(rectTransformComponent.anchoredPosition3D.x, y);
            
            if (percent >= 1)
            {
                this.SetState(CurrentState.Idle);
            }
        }

        private void SetState(CurrentState state, bool force = false)
        {
            if (!force && currentState == state)
            {
                return;
            }

            this.currentState = state;

            switch (currentState)
            {
                case CurrentState.Hided:
                    SetHidedState();
                    break;

                case CurrentState.Show:
                    SetShowState();
                    break;

                case CurrentState.Idle:
                    SetIdleState();
                    break;

                case CurrentState.Hide:
                    SetHideState();
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void SetHideState()
        {
            if (timer >= maxTimer)
            {
                timer = 0;
                maxTimer = showTime;
            }
            else
            {
                timer = maxTimer - timer;
                maxTimer = showTime;
            }
        }

        private void SetIdleState()
        {
            rectTransformComponent.anchoredPosition3D = new Vector2(rectTransformComponent.anchoredPosition3D.x, maxY);

            this.timer = 0;
            this.maxTimer = idleTime;
        }

        private void SetShowState()
        {
            this.timer = 0;
            this.maxTimer = showTime;
        }

        private void SetHidedState()
        {
            rectTransformComponent.anchoredPosition =
                new Vector2(rectTransformComponent.anchoredPosition3D.x, 0
#if UNITY_IPHONE
- Screen.safeArea.yMin
#endif
                );

            //show next if needed
            if (tokens.Count > 0)
            {
                this.Show(tokens[0], parameters[0]);
                tokens.RemoveAt(0);
                parameters.RemoveAt(0);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            pointer = eventData.position;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            var current = eventData.position;
            if (pointer.y - current.y > rectTransformComponent.rect.height * 0.33f)
            {
                SetState(CurrentState.Hide);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            var current = eventData.position;
            if (pointer.y - current.y > rectTransformComponent.rect.height * 0.33f)
            {
                SetState(CurrentState.Hide);
            }
        }
    }
}
