using System;
using System.Collections;
using System.IO;
using System.Text;
using XLua;

/// <summary>
/// Small text files of the game in a folder of the device (e.g. the saved login in
/// Application.persistentDataPath): read a file's lines, write a file, delete it.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
public class MobileTextStream
{
    /// <summary>
    /// Writes info as the whole content of the file (one line), replacing what it held.
    /// </summary>
    public static void CreateFile(string path, string name, string info)
    {
        try
        {
            Directory.CreateDirectory(path);
            File.WriteAllText(Path.Combine(path, name), info + Environment.NewLine, new UTF8Encoding(false));
        }
        catch (Exception e)
        {
            MyLog.LogError("MobileTextStream: can't write " + name + ": " + e.Message);
        }
    }

    /// <summary>
    /// The lines of the file, or null if there is no such file.
    /// </summary>
    public static ArrayList LoadFile(string path, string name)
    {
        string file = Path.Combine(path, name);
        if (!File.Exists(file))
        {
            return null;
        }
        try
        {
            return new ArrayList(File.ReadAllLines(file, Encoding.UTF8));
        }
        catch (Exception e)
        {
            MyLog.LogError("MobileTextStream: can't read " + name + ": " + e.Message);
            return null;
        }
    }

    public static void DeleteFile(string path, string name)
    {
        string file = Path.Combine(path, name);
        try
        {
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }
        catch (Exception e)
        {
            MyLog.LogError("MobileTextStream: can't delete " + name + ": " + e.Message);
        }
    }
}
