using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class CFunc
{
    public static readonly string filelink = "file://";
    //普通随机数
    private static long tick = DateTime.Now.Ticks;

    // 根据Tike实例随机函数类new Random(tick),种子是随机的，不会出现相同情况
    private static System.Random random = new System.Random(((int)(tick & 0xffffffffL) | (int)(tick >> 32)));
    /// <summary>
    /// 随机数
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    public static int myRandom(int min, int max)
    {
        // max is exclusive and min == max returns min, so myRandom(1, 3) yields 1 or 2; min
        // greater than max throws.
        return random.Next(min, max);//用系统自带的Random.Next来取随机数
    }
    /// <summary>
    /// Object转换成string
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static string ObjToStr(object obj)
    {
        if (obj == null)
        {
            return "";
        }
        return Convert.ToString(obj);
    }
    /// <summary>
    /// Object转换成int
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static int ObjToInt16(object obj)
    {
        short iRet = 0;
        if (obj != null)
        {
            // Parses the text as a 16-bit value, so "40000" or "3.5" fail and give 0; the short
            // result is widened to int.
            short.TryParse(obj.ToString(), out iRet);
        }
        return iRet;
    }

    /// <summary>
    /// Object转换成int
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static int ObjToInt32(object obj)
    {
        int iRet = 0;
        if (obj != null)
        {
            // Text must be a plain integer: "12" gives 12, while "12.5", "abc" or anything past
            // Int32 range give 0.
            Int32.TryParse(obj.ToString(), out iRet);
        }
        return iRet;
    }

    public static int ObjToInt32(double obj)
    {
        int returnValue = 0;

        try
        {
            // Convert.ToInt32 rounds half to even, so 2.5 gives 2 and 3.5 gives 4; NaN or
            // out-of-range values throw and leave 0.
            returnValue = Convert.ToInt32(obj);
        }
        catch { }

        return returnValue;
    }

    /// <summary>
    /// Object转换成Long
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static long ObjToInt64(object obj)
    {
        long iRet = 0;
        if (obj != null)
        {
            try
            {
                // Unlike the TryParse helpers this goes through Convert, so a double 12.7 becomes
                // 13 and integer strings parse, while unconvertible input leaves 0.
                iRet = Convert.ToInt64(obj);
            }
            catch { }
        }
        return iRet;
    }

    /// <summary>
    /// Object转换成Double
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static double ObjToDouble(object obj)
    {
        double dRet = 0;
        if (obj != null)
        {
            double.TryParse(obj.ToString(), out dRet);
        }
        return dRet;
    }

    /// <summary>
    /// Object转换成Float
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static float ObjToFloat(object obj)
    {
        float dRet = 0;
        if (obj != null)
        {
            float.TryParse(obj.ToString(), out dRet);
        }
        return dRet;
    }

    public static int FloatToInt100(float value, float t = 100f)
    {
        // Floor rounds toward negative infinity, so with t = 100 the value -1.234 becomes -124,
        // not -123.
        int _iRet = CFunc.ObjToInt32(Math.Floor(value * t));
        //1.49999952-》Str 1.50f
        //1.49999952 * 100 = 149.999992-》Int32 149
        return _iRet;
    }
    /// <summary>
    /// Base64加密,采用utf8编码方式加密
    /// </summary>
    /// <param name="source">待加密的明文</param>
    /// <returns>加密后的字符串</returns>
    public static string EncodeBase64(string source)
    {
        string result = string.Empty;
        // source must not be null, since GetBytes runs before the try and would throw.
        byte[] bufferSource = Encoding.UTF8.GetBytes(source);
        try
        {
            result = Convert.ToBase64String(bufferSource);
            // The three replacements map '/', '+' and '=' to '|', '_' and '@', so "hi" encodes to
            // "aGk=" and is returned as "aGk@"; DecodeBase64 swaps them back before decoding.
            result = result.Replace("/", "|");
            result = result.Replace("+", "_");
            result = result.Replace("=", "@");
        }
        catch
        {
            result = source;
        }
        return result;
    }
    public static string DecodeBase64(string result)
    {
        result = result.Replace("|", "/");
        result = result.Replace("_", "+");
        result = result.Replace("@", "=");
        string _sRet = "";
        try
        {
            var bytes = Convert.FromBase64String(result);
            _sRet = System.Text.Encoding.UTF8.GetString(bytes);
        }
        catch
        {
            // On invalid Base64 the input comes back with the symbol swaps already reversed, so it
            // can differ from what was passed in.
            _sRet = result;
        }
        return _sRet;
    }

    public static int getLayerID(string headname)
    {
        // "line12" or "block3" give 12 or 3; any other leftover text fails the parse and gives 0.
        return ObjToInt32(headname.Replace("line","").Replace("block",""));
    }
   
    public static string JsonFormat(string json)
    {
        // Only CRLF pairs are removed; a lone "\n" or "\r" stays.
        return json.Replace("\r\n", "");
    }

    /// <summary>
    /// 本地服务器获取唯一记录ID
    /// </summary>
    /// <returns></returns>
    private static int iRecordID = 0;
    public static string GetRecordID()
    {
        string sRecordID = System.DateTime.Now.ToString("yyyyMMddHHmmss");
        string _sRet = "";

        // The counter runs 001 through 991 and then wraps to 001, so IDs are 17 characters, a
        // 14-digit local timestamp plus three digits, and repeat only if more than 991 are made
        // within one second.
        if (iRecordID > 990)
        {
            iRecordID = 0;
        }
        iRecordID = iRecordID + 1;
        _sRet = iRecordID.ToString("000");

        sRecordID += _sRet;
        return sRecordID;
    }
    /// <summary>
    /// 取OpenID最后的数字,返回数字
    /// </summary>
    /// <param name="openid"></param>
    /// <returns></returns>
    public static int Get_EndNumber(string openid, int iWhere = 1)
    {
        int iRet = 0;

        // Scans from the end counting digits: iWhere = 1 returns the last digit and 2 the one
        // before, so "ab12c3" gives 3 or 2; iWhere of 0 or less acts like 1, and too few digits
        // give 0.
        for (int i = openid.Length - 1; i >= 0; i--)
        {
            if (char.IsDigit(openid[i]))
            {
                iWhere--;
                if (iWhere <= 0)
                {
                    iRet = CFunc.ObjToInt32(openid[i].ToString());
                    break;
                }
            }
        }

        return iRet;
    }


    //文件读写

    public static string GetFileDirectory(string path)
    {
        path = path.Replace("\\", "/");
        path = CFunc.ReplaceFileStart(path);
        return Path.GetDirectoryName(path);
    }

    public static string FileGetExtension(string path)
    {
        path = CFunc.ReplaceFileStart(path);
        return Path.GetExtension(path);
    }

    public static string GetLocalPath
    {
        get
        {
            return string.Format("{0}{1}", filelink, Application.persistentDataPath);
        }
    }

    public static string GetLocalAssetsPath
    {
        get
        {
            return string.Format("{0}{1}", filelink, Application.streamingAssetsPath);
        }
    }

    public static string ReplaceFileStart(string path)
    {
        if (path.StartsWith(filelink))
        {
            path = path.Replace(filelink, "");
        }
        return path;
    }
    /// <summary>
    /// 判断文件是否存在
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static bool FileExists(string path)
    {
        path = CFunc.ReplaceFileStart(path);
        return File.Exists(path);
    }

    /// <summary>
    /// 拷贝文件
    /// </summary>
    /// <param name="path"></param>
    /// <param name="pathto"></param>
    public static bool FileCopy(string path, string pathto)
    {
        path = CFunc.ReplaceFileStart(path);
        pathto = CFunc.ReplaceFileStart(pathto);
        if (File.Exists(path))
        {
            // Missing destination folders are created first; File.Copy then overwrites an existing
            // target.
            var dir = CFunc.GetFileDirectory(pathto);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            try
            {
                File.Copy(path, pathto, true);
            }
            catch
            {
                // A failed copy reports false, as a missing source does.
                return false;
            }

            return true;
        }
        return false;
    }

    public static void FileDelete(string path)
    {
        path = CFunc.ReplaceFileStart(path);
        try
        {
            // File.Delete does nothing for a missing file and other errors are swallowed, so
            // callers get no failure signal.
            File.Delete(path);
        }
        catch
        {
        }
    }
    /// <summary>
    /// 写入文件
    /// </summary>
    /// <param name="path"></param>
    /// <param name="data"></param>
    public static void StreamWriter(string path, string data)
    {
        path = CFunc.ReplaceFileStart(path);
        try
        {
            var dir = CFunc.GetFileDirectory(path);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // Any existing file is overwritten; failures are logged, not thrown.
            using var sw = new StreamWriter(path);
            sw.Write(data);
        }
        catch (Exception ex)
        {
            Debug.LogError("文件写入失败:" + path + " Error:" + ex.Message);
        }
    }

    public static void StreamWriter(string path, byte[] data)
    {
        path = CFunc.ReplaceFileStart(path);
        try
        {
            var dir = CFunc.GetFileDirectory(path);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllBytes(path, data);
        }
        catch (Exception ex)
        {
            Debug.LogError("文件写入失败:" + path + " Error:" + ex.Message);
        }
    }

    public static string StreamReader(string path)
    {
        path = CFunc.ReplaceFileStart(path);
        // A missing file and a read error both return "", the same as an empty file.
        if (CFunc.FileExists(path))
        {
            try
            {
                using var sr = new StreamReader(path);
                var data = sr.ReadToEnd();
                return data;
            }
            catch
            {
            }
        }
        return "";
    }

    public static void PPSetString(string key, string val)
    {
        PlayerPrefs.SetString(key, val);
    }

    public static string PPGetString(string key)
    {
        return ObjToStr(PlayerPrefs.GetString(key));
    }

    //MD5加密
    public static string CommonMD5(string str)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] value = System.Text.Encoding.UTF8.GetBytes(str);
        byte[] data = md5.ComputeHash(value, 0, value.Length);
        md5.Clear();
        string sc = "";
        for (int i = 0; i < data.Length; i++)
        {
            // Each byte becomes two lowercase hex digits, with PadLeft keeping the leading zero
            // (0x05 gives "05"), so the 16-byte hash forms a 32-character string.
            sc += System.Convert.ToString(data[i], 16).PadLeft(2, '0');
        }
        sc = sc.PadLeft(32, '0');
        return sc;
    }
    /// <summary>
    /// 微信URLEncode函数,将字符串urlencode
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string WSQUrlEncode(string str)
    {
        // Letters, digits and "-_~." pass through unchanged; everything else, such as '!', '*' or
        // '+', is percent-encoded.
        string oAllowList = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789-_~.";

        StringBuilder sb = new StringBuilder();
        string character = "";
        for (var i = 0; i < str.Length; i++)
        {
            character = str[i].ToString();
            if (oAllowList.Contains(character))
            {
                sb.Append(character);
            }
            else
            {
                // Escapes each UTF-8 byte as % plus two uppercase hex digits: space → "%20",
                // newline → "%0A", 'é' → "%C3%A9"; a surrogate pair is taken as one character.
                if (char.IsHighSurrogate(str[i]) && i + 1 < str.Length)
                {
                    // The i++ inside Substring skips the low surrogate so it is not encoded a
                    // second time.
                    character = str.Substring(i++, 2);
                }
                foreach (byte b in Encoding.UTF8.GetBytes(character))
                {
                    sb.Append("%" + b.ToString("X2"));
                }
            }
        }
        return sb.ToString();
    }
    public static bool IsIphoneXAbove()
    {
        return false;
    }

    /// <summary>
    /// 十六进制颜色转成UnityEngine Color
    /// </summary>
    /// <param name="hexStr"></param>
    public static Color StrToColor(string hexStr, float alpha)
    {
        int color = int.Parse(hexStr, System.Globalization.NumberStyles.AllowHexSpecifier);
        // Splits a six-digit hex string into RGB: "FF8000" gives 255, 128, 0, and (1, 0.502, 0)
        // after the division; a leading '#' makes int.Parse throw.
        Color cor = new Color(((color >> 16) & 0xff), ((color >> 8) & 0xff), (color & 0xff));
        cor /= 255f;
        // Alpha is set after the division because dividing the Color scales its alpha too.
        cor.a = alpha;
        return cor;
    }

    /// <summary>
    /// 清空子
    /// </summary>
    /// <param name="oList"></param>
    public static void ClearChildObejct(GameObject oList)
    {
        if (oList != null)
        {
            while (oList.transform.childCount > 0)
            {
                // DestroyImmediate removes the child at once, so childCount falls on each pass;
                // with deferred Destroy the loop would never end.
                GameObject.DestroyImmediate(oList.transform.GetChild(0).gameObject);
            }
        }
    }

    /// <summary>
    /// int和时间互相转换
    /// </summary>
    public static int ConvertDateTimeInt(System.DateTime time)
    {
        // The 1970 epoch is shifted into local time, so a local time such as DateTime.Now yields
        // Unix seconds, truncated to int.
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (int)(time - startTime).TotalSeconds;
    }
}
