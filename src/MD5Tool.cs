using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public class MD5Tool
{
    public static string GetDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// The file's MD5 in lower-case hex, as the server lists it.
    /// </summary>
    public static string GetMD5HashFromFile(string path)
    {
        using (MD5 md5 = MD5.Create())
        using (FileStream stream = File.OpenRead(path))
        {
            return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty).ToLower();
        }
    }
}
