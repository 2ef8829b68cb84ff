/*
 * Carries one server call: controller and action names, a parameter dictionary, a timeout value,
 * and optional success and error callbacks. GetSignRequest rewrites Params in place through
 * GenerateSign and returns this same object. It should therefore run once, after all parameters
 * are added; a second call would merge envelope keys that already exist and throw.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Network
{
    public class Request
    {
        private string controller;
        private string action;
        private Dictionary<string, object> @params;
        /// <summary>
        /// Defaults to 7; the Timeot property reads and writes this same field.
        /// </summary>
        public float timeot = 7f;

        private Action<object, string> success;
        private Action<string> error;

        public Request(Action<object, string> success = null, Action<string> error = null)
        {
            @params = new Dictionary<string, object>();
            this.success = success;
            this.error = error;
        }

        public Request GetSignRequest()
        {
            GenerateSign sign = new GenerateSign();
            return sign.getSign(this);
        }

        /// <summary>
        /// The callbacks can be set only through the constructor; there are no setters for them.
        /// </summary>
        public void ApplySuccessAction(object result, string responseText)
        {
            success.SafeInvoke(result, responseText);
        }

        public void ApplyErrorAction(string errorMessage)
        {
            error.SafeInvoke(errorMessage);
        }

        public string Controller
        {
            get { return controller; }
            set { controller = value; }
        }

        public string Action
        {
            get { return action; }
            set { action = value; }
        }

        public Dictionary<string, object> Params
        {
            get { return @params; }
            set { @params = value; }
        }

        public float Timeot
        {
            get { return timeot; }
            set { timeot = value; }
        }
    }
}
