/*
 * Shared UI and network helpers reached through one lazily made instance. A tip is made from the
 * Resources prefab UIPanel/Tips under the given parent and handed its text. A transform's Text
 * component gets new content. A blocking HEAD request decides whether an address can be reached.
 */
using System;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通用工具：提示、文本切换、网络检测
/// </summary>
public class BaseTools
{
    private static BaseTools _instance;

    public static BaseTools Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BaseTools();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 在parent下弹出一条提示，TipsController显示后自行销毁
    /// </summary>
    public void ShowGeneralTips(Transform parent, string text)
    {
        GameObject tips = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UIPanel/Tips"), parent, false);
        tips.GetComponent<TipsController>().Show(text);
    }

    /// <summary>
    /// 更换该物体上Text的内容
    /// </summary>
    public void ChangeText(Transform textTransform, string text)
    {
        textTransform.GetComponent<Text>().text = text;
    }

    /// <summary>
    /// Whether the address answers a HEAD request with a success status within a few seconds.
    /// </summary>
    public bool IsCanConnect(string url)
    {
        try
        {
            using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) })
            {
                // Send blocks the calling thread until a response arrives or three seconds pass.
                // The timeout surfaces as an OperationCanceledException and a relative address as
                // an InvalidOperationException, and the filter below turns both into false.
                return client.Send(new HttpRequestMessage(HttpMethod.Head, url)).IsSuccessStatusCode;
            }
        }
        catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException || e is InvalidOperationException)
        {
            return false;
        }
    }
}
