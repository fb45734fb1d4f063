/*
 * Static helpers for Unity UI code: folder creation, thumbnail loading with a disk cache, DOTween
 * animations, and small time and screen calculations. RequestTexture and RequestSprit read a
 * cached file found through GetFolderInPersist or download the image, saving a PNG copy for http
 * URLs; both yield, so run them as coroutines. The curve-flight methods sample points through
 * Bezier2Path or Bezier3Path and tween along them. Most animation helpers call DOKill first, so a
 * new tween replaces any running on the same target.
 */
using System;
using System.Collections;
using System.IO;
using DG.Tweening;
using Spine.Unity;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SAUtil
{
    public static bool IsIphoneXAbove()
    {
        return true;
    }
    /// <summary>
    /// Creates the folder if missing; only IOException is caught, which logs and returns an empty
    /// string, so other exceptions from the Directory calls reach the caller.
    /// </summary>
    public static string GetFolderInTemp(string folderName)
    {
        var cacheFolder = Path.Combine(Application.temporaryCachePath, folderName);
        try
        {
            if (!Directory.Exists(cacheFolder))
            {
                Directory.CreateDirectory(cacheFolder);
            }
        }
        catch (IOException e)
        {
            Debug.Log(e);
            return "";
        }

        return cacheFolder;
    }
    /// <summary>
    /// Same as GetFolderInTemp but under persistentDataPath; the thumbnail loaders keep their cache
    /// here.
    /// </summary>
    public static string GetFolderInPersist(string folderName)
    {
        var cacheFolder = Path.Combine(Application.persistentDataPath, folderName);
        try
        {
            if (!Directory.Exists(cacheFolder))
            {
                Directory.CreateDirectory(cacheFolder);
            }
        }
        catch (IOException e)
        {
            Debug.Log(e);
            return "";
        }

        return cacheFolder;
    }

    /// <summary>
    /// The cache name is Path.GetFileName(url), so URLs ending in /a/pic.png and /b/pic.png with
    /// the same cachedFolderName share one file, and the one saved first is shown for both.
    /// </summary>
    public static IEnumerator RequestTexture(string url, RawImage thumbnail, string cachedFolderName)
    {
        //check exists 
        var cachedPath = Path.Combine(GetFolderInPersist($"thumbnail/{cachedFolderName}"), Path.GetFileName(url));
        if (File.Exists(cachedPath))
        {
            var bytes = File.ReadAllBytes(cachedPath);
            // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
            var tex2d = new Texture2D(2, 2);
            tex2d.LoadImage(bytes);
            thumbnail.texture = tex2d;
            yield break;
        }

        using var request = UnityWebRequestTexture.GetTexture(url);
        yield return request.SendWebRequest();
        // On failure only a log line is written; the RawImage keeps its texture and nothing is
        // cached.
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log("RequestTexture Error");
        }
        else
        {
            var tex2d = DownloadHandlerTexture.GetContent(request);
            thumbnail.texture = tex2d;
            // The true argument makes the check case-insensitive, so HTTPS URLs are cached too;
            // other sources are shown but never written. The file holds PNG bytes even if its name
            // ends in .jpg.
            if (url.StartsWith("http", true, null))
            {
                var bytes = tex2d.EncodeToPNG();
                File.WriteAllBytes(cachedPath, bytes);
            }

            // Runs only after a successful download, letting Unity release assets that are no
            // longer referenced, such as replaced textures.
            Resources.UnloadUnusedAssets();
        }
    }
    /// <summary>
    /// Sprite variant of RequestTexture with the same cache layout; thumbnail may be null, and
    /// complete is invoked once per run, whether after a cache hit, a download error or a
    /// successful download.
    /// </summary>
    public static IEnumerator RequestSprit(string url, Image thumbnail, string cachedFolderName, Sprite sprite = null, UnityAction complete = null)
    {
        var cachedPath = Path.Combine(GetFolderInPersist($"thumbnail/{cachedFolderName}"), Path.GetFileName(url));
        if (File.Exists(cachedPath))
        {
            var bytes = File.ReadAllBytes(cachedPath);
            var tex2d = new Texture2D(2, 2);
            tex2d.LoadImage(bytes);
            var newSprite = Sprite.Create(tex2d, new Rect(0.0f, 0.0f, tex2d.width, tex2d.height), Vector2.zero);
            if(sprite != null)
            {
                sprite = newSprite;
            }
            if (thumbnail != null)
            {
                thumbnail.sprite = newSprite;
            }

            complete?.Invoke();
            yield break;
        }

        using var request = UnityWebRequestTexture.GetTexture(url);
        yield return request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        {
            complete?.Invoke();
            Debug.Log("RequestTexture Error");
        }
        else
        {
            var tex2d = DownloadHandlerTexture.GetContent(request);

            var newSprite = Sprite.Create(tex2d, new Rect(0.0f, 0.0f, tex2d.width, tex2d.height), Vector2.zero);
            if (sprite != null)
            {
                sprite = newSprite;
            }
            if (thumbnail != null)
            {
                thumbnail.sprite = newSprite;
            }
            // complete fires before the cache write, so an exception from encoding or writing the
            // file cannot withhold it.
            complete?.Invoke();
            if (url.StartsWith("http", true, null))
            {
                var bytes = tex2d.EncodeToPNG();
                File.WriteAllBytes(cachedPath, bytes);
            }
        }
    }
    /// <summary>
    /// The float cast avoids integer division, which gives 0 for portrait screens. Example:
    /// 1080x1920 gives 0.5625, false; 1536x2048 gives 0.75, true.
    /// </summary>
    public static bool isWidthSreen()
    {
        return (float)Screen.width / Screen.height >= 0.7f;
    }
    /// <summary>
    /// DateTime.Parse uses the current culture and throws on unreadable text. Both dates drop their
    /// time of day and the result is today minus target, so yesterday gives 1 and tomorrow gives
    /// -1.
    /// </summary>
    public static int DaysToTargetDate(string targetDate)
    {
        var date = DateTime.Parse(targetDate);
        return (DateTime.Now.Date - date.Date).Days;
    }



    /// <summary>
    /// A zero-length tween sets the start Y, then OutBack overshoots _endYPos slightly before
    /// settling. Unlike most helpers here, no DOKill runs first.
    /// </summary>
    public static void MoveY(RectTransform moveAbleDialogue, float startPosY, float _endYPos, float moveTime, UnityAction moveComplete = null)
    {
        moveAbleDialogue.DOAnchorPosY(startPosY, 0);

        var tween = moveAbleDialogue.DOAnchorPosY(_endYPos, moveTime).SetEase(Ease.OutBack);
        tween.onComplete = () =>
        {
            moveComplete?.Invoke();
        };
    }
    /// <summary>
    /// Moves from the current position toward startYOffset with InBack, which pulls back before
    /// leaving. A DOKill without completion skips onComplete, so if another helper kills this
    /// tween, moveComplete never runs.
    /// </summary>
    public static void HideWindowMoveY(RectTransform moveAbleDialogue, float startYOffset, float moveTime, UnityAction moveComplete = null)
    {
        moveAbleDialogue.DOKill();
        var tween = moveAbleDialogue.DOAnchorPosY(startYOffset, moveTime).SetEase(Ease.InBack);
        tween.onComplete = () =>
        {
            moveComplete?.Invoke();
        };
    }
    /// <summary>
    /// Sets startPos through a zero-length tween, then eases out to endPosX on the anchored X axis
    /// only.
    /// </summary>
    public static void MoveX(RectTransform moveAbleDialogue, float startPos, float endPosX, float moveTime,UnityAction Complete = null)
    {
        moveAbleDialogue.DOKill();
        moveAbleDialogue.DOAnchorPosX(startPos, 0);

        var tween = moveAbleDialogue.DOAnchorPosX(endPosX, moveTime).SetEase(Ease.OutBack);
        tween.onComplete = () =>
        {
            Complete?.Invoke();
        };
    }
    /// <summary>
    /// Same as MoveX, on both anchored axes at once.
    /// </summary>
    public static void MovePos(RectTransform moveAbleDialogue, Vector2 startPos, Vector2 endPos, float moveTime, UnityAction Complete = null)
    {
        moveAbleDialogue.DOKill();
        moveAbleDialogue.DOAnchorPos(startPos, 0);

        var tween = moveAbleDialogue.DOAnchorPos(endPos, moveTime).SetEase(Ease.OutBack);
        tween.onComplete = () =>
        {
            Complete?.Invoke();
        };
    }
    public static void WindowScaleShow(Transform moveAbleDialogue, float scaleTimer, UnityAction complete = null)
    {
        moveAbleDialogue.DOKill();
        // Starting at zero scale, the window grows to Vector3.one with OutQuart, which decelerates
        // without overshoot.
        moveAbleDialogue.transform.localScale = Vector3.zero;

        var tween = moveAbleDialogue.DOScale(Vector3.one, scaleTimer).SetEase(Ease.OutQuart);
        tween.onComplete = () =>
        {
            complete?.Invoke();
        };
    }
    
    public static void HideWindowScale(Transform moveAbleDialogue, float scaleTimer, UnityAction scaleComplete = null)
    {
        moveAbleDialogue.DOKill();

        // Shrinks from the current scale, so a half-shown window collapses from where it is.
        var tween = moveAbleDialogue.DOScale(Vector3.zero, scaleTimer).SetEase(Ease.InBack);
        tween.onComplete = () =>
        {
            scaleComplete?.Invoke();
        };
    }

    public static void ColorFill(Image transSprite, float scalTimer, Color color)
    {
        transSprite.DOKill();
        transSprite.color = Color.clear;
        transSprite.DOColor(color, scalTimer);
    }
    public static void ColorClear(Image transSprite, float scalTimer)
    {
        transSprite.DOKill();
        // Fades out from the current colour, so an interrupted fill fades from wherever it
        // stopped.
        transSprite.DOColor(Color.clear, scalTimer);
    }
    public static void TextColorClear(Text text, float scalTimer)
    {
        text.DOKill();
        text.DOColor(Color.clear, scalTimer);
    }

    /// <summary>
    /// Truncates into zero-padded hours, minutes and seconds. Example: 3725.9 gives 1 hour,
    /// 125.9/60 = 2 minutes and 5.9 truncated to 5 seconds, so 01:02:05; 360000 gives 100:00:00.
    /// </summary>
    public static string FormatTime(float totalSeconds)
    {
        var formatHour = (int)(totalSeconds / 3600);
        var hh = formatHour < 10 ? "0" + formatHour : formatHour +"";
        var formatMinutes = (int)((totalSeconds - formatHour * 3600) / 60);
        var mm = formatMinutes < 10 ? "0" + formatMinutes : formatMinutes+"";
        var formatSecond = (int)(totalSeconds - formatHour * 3600 - formatMinutes * 60);
        var ss = formatSecond < 10 ? "0" + formatSecond : formatSecond+"";
        return string.Format("{0}:{1}:{2}", hh, mm, ss);
    }

    /// <summary>
    /// trans is placed at p0 because the sampled path starts after p0. The ease applies only to the
    /// path; the joined scale and local rotation to Z -144 use DOTween's default ease, and all
    /// three share duration before Complete fires.
    /// </summary>
    public static void doBezierMove(Transform trans ,Vector3 p0, Vector3 p1, Vector3 p2, float duration, int pointCount, Ease ease = Ease.OutCubic, UnityAction Complete = null, float scaleAmount = 0.7f)
    {
        trans.DOKill();
        trans.position = p0;
        Vector3[] path = Bezier2Path(p0, p1, p2, pointCount);
        Vector3 rotateto = new Vector3(0, 0, -144);
        DOTween.Sequence()
            .Append(trans.DOPath(path, duration).SetEase(ease))
            .Join(trans.DOScale(scaleAmount, duration))
            .Join(trans.DOLocalRotate(rotateto, duration, RotateMode.FastBeyond360))
            .onComplete = () => { Complete?.Invoke(); };
    }
    /// <summary>
    /// Like doBezierMove but with a fixed 0.7 scale and a world-space rotation back to zero.
    /// </summary>
    public static void doBezierMoveFlyStar(Transform trans, Vector3 p0, Vector3 p1, Vector3 p2, float duration, int pointCount, Ease ease = Ease.OutCubic, UnityAction Complete = null)
    {
        trans.DOKill();
        trans.position = p0;
        Vector3[] path = Bezier2Path(p0, p1, p2, pointCount);
        Vector3 rotateto = new Vector3(0, 0, 0);
        DOTween.Sequence()
            .Append(trans.DOPath(path, duration).SetEase(ease))
            .Join(trans.DOScale(0.7f, duration))
            .Join(trans.DORotate(rotateto, duration, RotateMode.FastBeyond360))
            .onComplete = () => { Complete?.Invoke(); };
    }
    /// <summary>
    /// Cubic version: control1 and control2 are the two control points between startPos0 and endPos.
    /// </summary>
    public static void doBezier3MoveFlyStar(Transform trans, Vector3 startPos0, Vector3 control1, Vector3 control2, Vector3 endPos, float duration, int pointCount, Ease ease = Ease.OutCubic, UnityAction Complete = null)
    {
        // Cubic counterpart of doBezierMoveFlyStar; the path bends toward control1 and control2 on
        // its way to endPos.
        trans.DOKill();
        trans.position = startPos0;
        Vector3[] path = Bezier3Path(startPos0,control1, control2, endPos, pointCount);
        Vector3 rotateto = new Vector3(0, 0, 0);
        DOTween.Sequence()
            .Append(trans.DOPath(path, duration).SetEase(ease))
            .Join(trans.DOScale(0.7f, duration))
            .Join(trans.DORotate(rotateto, duration, RotateMode.FastBeyond360))
            .onComplete = () => { Complete?.Invoke(); };
    }
    /// <summary>
    /// Bezier3路径
    /// </summary>
    /// <param name="startPos">立即迈出的点</param>
    /// <param name="control1Pos">方向的点</param>
    /// <param name="control2Pos">方向的点</param>
    /// <param name="endPos">路径的终点</param>
    /// <param name="pointCount">画出来之后的点数量（数量越多越好）</param>
    /// <returns>路径的点。</returns>
    private static Vector3[] Bezier3Path(Vector3 startPos, Vector3 control1Pos,Vector3 control2Pos, Vector3 endPos, int pointCount)
    {
        // Samples t = i/pointCount for i from 1, so the start is left out and the last sample is
        // at t = 1; pointCount 4 gives 0.25, 0.5, 0.75, 1. Zero yields an empty array, and a
        // negative count throws OverflowException.
        Vector3[] path = new Vector3[pointCount];
        for (int i = 1; i <= pointCount; i++)
        {
            float t = (float)i / pointCount;
            path[i - 1] = BezierMath.Bezier_3(startPos, control1Pos, control2Pos, endPos, t);
        }

        return path;
    }
    /// <summary>
    /// Bezier2曲线
    /// </summary>
    /// <param name="startPos">立即迈出的点</param>
    /// <param name="controlPos">方向的点</param>
    /// <param name="endPos">路径的终点</param>
    /// <param name="pointCount">画出来之后的点数量（数量越多越好）</param>
    /// <returns>路径的点。</returns>
    private static Vector3[] Bezier2Path(Vector3 startPos, Vector3 controlPos, Vector3 endPos, int pointCount)
    {
        // Quadratic counterpart of Bezier3Path with the same sampling from t = 1/pointCount to 1.
        Vector3[] path = new Vector3[pointCount];
        for (int i = 1; i <= pointCount; i++)
        {
            float t = (float)i / pointCount;
            path[i - 1] = BezierMath.Bezier_2(startPos, controlPos, endPos, t);
        }

        return path;
    }




    /// <summary>
    /// Path and scale only, without rotation; the default scale of 1 keeps a unit-scaled object's
    /// size.
    /// </summary>
    public static void doBezierMove2(Transform trans, Vector3 p0, Vector3 p1, Vector3 p2, float duration, int pointCount, Ease ease = Ease.OutCubic, UnityAction Complete = null,float scale = 1)
    {
        trans.DOKill();
        trans.position = p0;
        Vector3[] path = Bezier2Path(p0, p1, p2, pointCount);
        DOTween.Sequence()
            .Append(trans.DOPath(path, duration).SetEase(ease))
            .Join(trans.DOScale(scale, duration))
            .onComplete = () => { Complete?.Invoke(); };
    }
    public static void DoRotate(Transform trans, float rotateTarget, float duration)
    {
        Vector3 rotateto = new Vector3(0, 0, rotateTarget);
        // FastBeyond360 lets a target past 360 add full turns.
        trans.DOLocalRotate(rotateto, duration, RotateMode.FastBeyond360);
    }
    public static void DoScale(Transform trans, Vector3 target, float duration, UnityAction complete = null)
    {
        // Unlike most helpers, earlier tweens on trans are not killed first.
        var tween = trans.DOScale(target, duration);
        tween.onComplete = () => { complete?.Invoke(); };
    }

}
