/*
 * Signs, encrypts and posts a JSON request, then reports the outcome through a callback. Send
 * sorts the data keys and builds an MD5 signature over "key=value&" pairs followed by the sign
 * key, then adds that signature to the data. It turns the data into JSON, encrypts it with XXTEA,
 * stores it under "params" and posts the whole parameters object as UTF-8 JSON.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;
using Plugins.Utils;

public class XClientManager
{
    public const string gameId = "YOUR_GAME_ID";

    private const string _signKey = "YOUR_SIGN_KEY";
    private const string _xxteaKey = "YOUR_XXTEA_KEY";

    /// <summary>
    /// The static initializer runs the constructor while _instance is still null, so only later
    /// direct constructions log the error.
    /// </summary>
    private static XClientManager _instance = new XClientManager();
    public static XClientManager instance { get { return _instance; } }

    public XClientManager()
    {
        if (_instance != null)
            Debug.LogError("Please Use instance to Get XClientManager.");
    }

    public void Send(string url, Dictionary<string, object> parameters, Dictionary<string, object> data, string xxteaExtKey, System.Action<bool, string> callback)
    {
        // Sorting makes the signed text independent of dictionary order; for example {b=2, a=1}
        // signs "a=1&b=2&key=" followed by the sign key.
        List<string> strs = new List<string>(data.Keys);//取出所有key
        strs.Sort();//key排序

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < strs.Count; i++)
            sb.Append(strs[i]).Append("=").Append(data[strs[i]]).Append("&");//以&、=拼接字段
        sb.Append("key=").Append(_signKey);//加上key在md5

        string md5Value = HashTools.Md5(sb.ToString());
        // Both dictionaries are changed in place, and Dictionary.Add throws if "wssign" (or,
        // below, "params") is already present, so the same dictionaries cannot be sent twice.
        data.Add("wssign", md5Value);


        string jsonContentData = JsonMapper.ToJson(data);
        // The encryption key is the fixed key with xxteaExtKey appended.
        jsonContentData = XXTEAUtils.Encrypt(jsonContentData, _xxteaKey + xxteaExtKey);
        parameters.Add("params", jsonContentData);


        string json = JsonMapper.ToJson(parameters);
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);

        WWW www = new WWW(url, bytes, new Dictionary<string, string> {
            { "Content-Type", "application/json" }
        });

        // The callback runs once, with true and the response body on success, or false and the
        // error text.
        HAsyncWWW.WhenDone(www, delegate (WWW www)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                callback(true, www.text);
            }
            else
            {
                Debug.LogError("<color=#00EE00>" + "Unknown error: " + www.error + "</color>");
                callback(false, www.error);
            }
        });
    }


}
