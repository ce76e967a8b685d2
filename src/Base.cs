/*
 * Static helpers that build asset and download paths for each platform, move objects to and from
 * XML, empty directories, turn simple objects into JSON for Lua, give a Unix timestamp and convert
 * JSON values into a few target types. InitPath must run before the path helpers. They only
 * concatenate the static roots, and a root that was never set acts as an empty string, so calling
 * them too early returns just the relative name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using LitJson;
using System.Text;
using System.Reflection;
using UnityEngine;

public sealed class Base
{
    public static string s_protocol;
    public static string s_urlPackagePath;
         //AB 包目录
    public static string s_downloadPath;
    public static string s_urlDownloadPath;

    public static void InitPath()
    {
        // Platforms not listed here leave all three fields unchanged.
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                s_protocol = "file:///";
                s_urlPackagePath = s_protocol + Application.streamingAssetsPath + "/";//ab包读取路径
                s_downloadPath = Directory.GetCurrentDirectory() + "/StreamingAssets/";
                break;
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
                s_protocol = "file://";
                s_urlPackagePath = Application.streamingAssetsPath + "/";//ab包读取路径
                s_downloadPath = System.IO.Directory.GetCurrentDirectory() + "/Assets/StreamingAssets/";
                break;
            case RuntimePlatform.Android:
                s_protocol = "file://";
                // On Android the streaming assets sit inside the APK, so the read path is a jar
                // URL with "!/assets/" to reach entries in the archive. Downloads go to the
                // writable persistentDataPath instead.
                s_urlPackagePath = "jar:file://" + Application.dataPath + "!/assets/";
                s_downloadPath = Application.persistentDataPath + "/";//ab包读取路径
                break;
            case RuntimePlatform.IPhonePlayer:
                s_protocol = "file://";
                s_urlPackagePath = s_protocol + Application.dataPath + "/Raw/";//ab包读取路径
                s_downloadPath = Application.persistentDataPath + "/";
                break;
        }
    }

    /// <summary> 获取打包资源的WWW路径 </summary>
    public static string GetStreamingAssetsFullPath(string fileName)
    {
        return s_urlPackagePath + fileName;

    }

    /// <summary>
    /// 文件下载写入路径
    /// </summary>
    /// <param name="_name"> 资源文件相对路径 </param>
    /// <returns></returns>
    public static String DownLoadWritePath(string _name = "")
    {
        if (_name != string.Empty)
        {
            _name = _name.Replace('\\', '/');
        }
        return s_downloadPath + _name;
    }

    /// <summary>
    /// 资源下载康镇读取路径
    /// </summary>
    /// <param name="_name"></param>
    /// <param name="isAddHeadInfo">是否添加带头路径信息（如：http://）</param>
    /// <returns></returns>
    public static string DownLoadReadPath(string _name = "", bool isAddHeadInfo = true)
    {
        //是否添加头文件路径
        return (isAddHeadInfo ? s_protocol : string.Empty) + DownLoadWritePath(_name);
    }

    public static void ObjectToXml<T>(string fileName, T obj)
    {
        // FileMode.Truncate needs the file to exist already. The serializer is built from the
        // runtime type of obj, so the members of a derived type are written as well.
        FileStream fs = new FileStream(fileName, FileMode.Truncate, FileAccess.ReadWrite);
        StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);
        Type type = obj.GetType();
        XmlSerializer xz = new XmlSerializer(type);
        xz.Serialize(sw, obj);

        // Closing the writer first flushes its buffered UTF-8 text into fs before the file stream
        // closes.
        sw.Close();
        sw.Dispose();
        fs.Close();
        fs.Dispose();
    }
    public static T XmlToObjectWithFileName<T>(string fileName)
    {
        // FileMode.Open needs an existing file. The finally block closes the stream even if
        // deserialization throws, and the exception still reaches the caller.
        FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite);
        try
        {
            XmlSerializer xz = new XmlSerializer(typeof(T));
            return (T)xz.Deserialize(fs);
        }
        finally
        {
            fs.Close();
            fs.Dispose();
        }
    }

    public static T XmlToObjectWithXmlData<T>(byte[] buf)
    {
        try
        {
            // The bytes are copied into a memory stream and the position is rewound to 0, so
            // Deserialize reads from the start. Any exception, including one from a null buffer,
            // is logged and default(T) is returned, which is null for reference types.
            MemoryStream ms = new MemoryStream();
            ms.Write(buf, 0, buf.Length);
            ms.Position = 0;
            XmlSerializer s = new XmlSerializer(typeof(T));
            T t = (T)s.Deserialize(ms);
            ms.Close();
            ms.Dispose();
            return t;
        }
        catch (Exception e)
        {
            D.LogError(e.ToString());
        }
        return default(T);
    }

    /// <summary> 删除指定的文件夹 </summary>
    /// <param name="strPath"></param>
    public static Boolean DeleteDir(string strPath)
    {
        try
        {
            // The contents are removed but strPath itself stays. A directory that does not exist
            // counts as success. On an exception the method returns false, and some entries may
            // already have been deleted.
            if (Directory.Exists(strPath))
            {
                string[] dirs = Directory.GetDirectories(strPath);
                string[] files = Directory.GetFiles(strPath);

                // 删除目录下的文件
                foreach (string file in files)
                {
                    File.Delete(file);
                }
                // 删除子文件夹
                foreach (string dir in dirs)
                {
                    Directory.Delete(dir, true);
                }
            }
            return true;
        }
        catch (Exception e)
        {
            D.Log(e.ToString());
            return false;
        }
    }

    /// <summary> 将本地类对象转换为Lua解析的string </summary>
    public static string ObjectToLuaTable(object obj)
    {
        JsonData json = new JsonData();
        // Only public instance properties are read. Values of type int, string, bool, double or
        // float are written under the property name, with float widened to double. Null values and
        // any other types are skipped, so { Id = 3, Name = "a" } becomes {"Id":3,"Name":"a"}.
        PropertyInfo[] ps = obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);

        if (ps != null)
        {
            for (int i = 0; i < ps.Length; i++)
            {
                object o = ps[i].GetValue(obj, null);
                if (o is int)
                    json[ps[i].Name] = (int)o;
                else if (o is string)
                    json[ps[i].Name] = (string)o;
                else if (o is bool)
                    json[ps[i].Name] = (bool)o;
                else if (o is double)
                    json[ps[i].Name] = (double)o;
                else if (o is float)
                    json[ps[i].Name] = (double)(float)o;
            }
        }

        return json.ToJson();
    }

    public static long GetTimeStamp()
    {
        // Seconds since 1970-01-01 UTC. Convert.ToInt64 rounds the fractional seconds to the
        // nearest whole number rather than truncating.
        return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
    }

    /// <summary>
    /// 把Json数据装换成对应类型
    /// </summary>
    public static object ParseJsonValue(Type type, JsonData data)
    {
        // Every branch works on data.ToString(). The int and float parses use the current culture
        // and throw on malformed text. A type not listed returns null.
        if (type == typeof(string))
        {
            return data.ToString();
        }
        else if (type == typeof(int))
        {
            return int.Parse(data.ToString());
        }
        else if (type == typeof(float))
        {
            return float.Parse(data.ToString());
        }
        else if (type == typeof(List<int>))
        {
            // A "0" means an empty list. Otherwise the text is split on '|', so "1|2|3" gives
            // [1,2,3] and a lone "5" gives [5]. An empty part such as the one in "1||2" makes
            // Convert.ToInt32 throw.
            if (data.ToString() == "0")
            {
                return new List<int>();
            }

            string[] arr = data.ToString().Split('|');
            List<int> list = new List<int>();

            foreach (string s in arr)
            {
                list.Add(Convert.ToInt32(s));
            }

            return list;
        }
        else if (type == typeof(List<string>))
        {
            if (data.ToString() == "0")
            {
                return new List<string>();
            }

            // The string entries are kept exactly as split, so an empty part stays in the list as
            // "".
            string[] arr = data.ToString().Split('|');
            List<string> list = new List<string>();

            foreach (string s in arr)
            {
                list.Add(s);
            }
            return list;
        }
        return null;
    }

}
