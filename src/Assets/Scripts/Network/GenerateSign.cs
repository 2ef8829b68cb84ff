/*
 * Wraps a request's parameters in an envelope of session values from WebConfig and signs them with
 * an MD5 digest. getSign merges the envelope with the request's own parameters. CalcParamsSign
 * serializes the merged set as sorted key=value pairs joined by &, and hashes nested collections
 * recursively. The envelope then replaces Params: the original parameters are nested under params,
 * and the controller and action names are removed. As a result, those two names count toward the
 * sign but are not sent inside Params.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Collections;
using Assets.Scripts.Network.VO;
using UnityEngine;

namespace Assets.Scripts.Network
{
    public class GenerateSign
    {

        public GenerateSign()
        { }

        public Request getSign(Request request)
        {
            Dictionary<string, object> commonParams = new Dictionary<string, object>();
            commonParams.Add("suid", WebConfig.Instance.GetParam("suid"));
            commonParams.Add("uid", WebConfig.Instance.GetParam("uid"));
            commonParams.Add("aid", WebConfig.Instance.GetParam("appId"));
            commonParams.Add("authKey", WebConfig.Instance.GetParam("authKey"));
            commonParams.Add("sessionKey", WebConfig.Instance.GetParam("sessionKey"));
            commonParams.Add("clientPlatform", "unity");
            commonParams.Add("clientVersion", Application.version);
            commonParams.Add("controller", request.Controller.ToLower());
            commonParams.Add("action", request.Action.ToLower());

            // Request parameter keys must not repeat an envelope key such as uid or action,
            // because MergeDictionaries uses Add and would throw on the duplicate.
            Dictionary<string, object> comm = MergeDictionaries(commonParams, request.Params);
            // The sign is computed from the merged set before sign and params are added, so
            // neither is part of its own input.
            commonParams.Add("sign", CalcParamsSign(comm));
            commonParams.Add("params", request.Params);
            commonParams.Remove("action");
            commonParams.Remove("controller");
            request.Params = commonParams;
            return request;
        }

        Dictionary<string, object> MergeDictionaries(Dictionary<string, object> one, Dictionary<string, object> two)
        {
            Dictionary<string, object> rez = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> p in two)
            {
                rez.Add(p.Key, p.Value);
            }
            foreach (KeyValuePair<string, object> p in one)
            {
                rez.Add(p.Key, p.Value);
            }
            return rez;
        }

        private String CalcParamsSign(ICollection collection)
        {
            StringBuilder hash = new StringBuilder();
            var dict = collection as IDictionary;
            // For a dictionary, the keys are sorted with the default comparer. A plain collection
            // keeps its order, and each item becomes a value keyed by its index.
            var keys = dict != null ? new ArrayList(dict.Keys) : new ArrayList(collection);
            if (dict != null)
            {
                keys.Sort();
            }
            for (int i = 0; i < keys.Count; ++i)
            {
                object key = dict != null ? keys[i] : i;
                object value = dict != null ? dict[key] : keys[i];
                hash.Append(key);
                hash.Append('=');
                if (value is ICollection)
                {
                    // A nested collection contributes its own MD5 hex string rather than its
                    // contents. For example, {b:1, a:[x,y]} becomes a=<md5 of 0=x&1=y>&b=1.
                    value = CalcParamsSign((ICollection)value);
                }
                hash.Append(value);
                if (i < keys.Count - 1)
                {
                    hash.Append('&');
                }
            }
            return Md5Sum(hash.ToString());
        }

        private string Md5Sum(string strToEncrypt)
        {
            System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
            byte[] bytes = ue.GetBytes(strToEncrypt);
            // hash bytes
            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
			byte[] hashBytes = md5.ComputeHash(bytes);
            // convert the hash bytes to a string (base 16)
            string hashString = string.Empty;
            for (int i = 0; i < hashBytes.Length; i++)
            {
                // Each byte becomes two lowercase hex digits, and PadLeft keeps the leading zero
                // (0x0a gives 0a), so the 16 MD5 bytes yield 32 characters.
                hashString +=Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
            }
            return hashString.PadLeft(32, '0');
        }
    }
}
