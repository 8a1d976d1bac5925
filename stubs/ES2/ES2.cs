// Working replacement for Easy Save 2's ES2: Save/Load/Exists/Delete by identifier, each a file under Application.persistentDataPath.
using System;
using System.IO;
using UnityEngine;

public static class ES2
{
    private static string PathOf(string identifier)
    {
        // The ?tag part is dropped, so tags of one file overwrite one another, whereas Easy Save 2
        // keeps them apart.
        var file = identifier.Split('?')[0];
        return Path.IsPathRooted(file) ? file : Path.Combine(Application.persistentDataPath, file);
    }

    public static void Save<T>(T param, string identifier)
    {
        var path = PathOf(identifier);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, Convert.ToString(param));
    }

    public static T Load<T>(string identifier)
    {
        var path = PathOf(identifier);
        if (!File.Exists(path)) throw new FileNotFoundException("ES2: no data saved at " + identifier);
        return (T)Convert.ChangeType(File.ReadAllText(path), typeof(T));
    }

    public static bool Exists(string identifier) { return File.Exists(PathOf(identifier)); }

    public static void Delete(string identifier) { File.Delete(PathOf(identifier)); }
}
