/*
 * Static file helpers create a directory if missing, and write, read or delete "<name>.json" under
 * a path. They also read "<name>.png" as bytes. The two read helpers return null when opening or
 * reading fails; the write and delete helpers let exceptions propagate.
 */
using System;
using UnityEngine;
using System.IO; //C#

public class ResourceManager
{
    public static void CreateFile(string path)
    {
        // This overload creates the directory at path, with any missing parents, only when it is
        // absent.
        DirectoryInfo dir = new DirectoryInfo(path);
        if (!dir.Exists)
        {
            System.IO.Directory.CreateDirectory(path);
        }
    }

    //创建文件
    public static void CreateFile(string path, string name, string info)
    {
        // The path is joined with "//", so path "Save" and name "slot" give "Save//slot.json".
        System.IO.File.WriteAllText(path + "//" + name + ".json", info, System.Text.Encoding.UTF8);
    }

    //读取文件
    public static string LoadFile(string path, string name)
    {
        StreamReader sr = null;
        try
        {
            sr = File.OpenText(path + "//" + name + ".json");
        }
        catch (System.Exception)
        {
            // Any failure to open, such as a missing file, returns null. Errors while reading are
            // not caught.
            return null;
        }
        string info = sr.ReadToEnd();
        sr.Close();
        sr.Dispose();

        return info;
    }

    public static byte[] LoadImageByte(string imagePath, string name)
    {
        string path = imagePath + "/" + name + ".png";
        try
        {
            return File.ReadAllBytes(path);
        }
        catch (System.Exception)
        {
            return null;
        }
    }

    public static void DeleteFile(string path, string name)
    {
        System.IO.File.Delete(path + "//" + name + ".json");
    }
}
