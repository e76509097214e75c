// The game's helpers around engine paths, bit arrays and transforms.
using System.Collections;
using System.IO;
using UnityEngine;

public static class UtilUnity
{
    public enum Coord
    {
        X,
        Y,
        Z,
    }

    /// <summary>
    /// Full path of a project-relative file name such as "Assets/Tables/TableObject.csv": relative
    /// names are taken from the project root, the folder that holds Application.dataPath.
    /// </summary>
    public static string GetFilename(string filename)
    {
        if (Path.IsPathRooted(filename))
        {
            return filename;
        }
        string root = Directory.GetParent(Application.dataPath).FullName;
        return Path.Combine(root, filename);
    }

    /// <summary>
    /// URL (for WWW) of a folder under the streaming assets, ending with '/', so a bundle file name
    /// can be appended: "file://&lt;streamingAssetsPath&gt;/&lt;folder&gt;/".
    /// </summary>
    public static string GetAssetBundlePathForWWW(string folder)
    {
        string path = Application.streamingAssetsPath;
        if (!string.IsNullOrEmpty(folder))
        {
            path = path.TrimEnd('/') + "/" + folder.Trim('/');
        }
        if (!path.EndsWith("/"))
        {
            path += "/";
        }
        if (path.Contains("://"))
        {
            return path;
        }
        return "file://" + path;
    }

    /// <summary>The first 32 bits as a number: bit i set adds 1 &lt;&lt; i.</summary>
    public static uint GetUIntFromBitArray(BitArray bitArray)
    {
        uint value = 0;
        int count = Mathf.Min(bitArray.Count, 32);
        for (int i = 0; i < count; ++i)
        {
            if (bitArray[i])
            {
                value |= 1u << i;
            }
        }
        return value;
    }

    /// <summary>Sets one coordinate of the local position and keeps the other two.</summary>
    public static void ChangeOneCoordVector3(Transform transform, Coord coord, float value)
    {
        Vector3 pos = transform.localPosition;
        switch (coord)
        {
            case Coord.X: pos.x = value; break;
            case Coord.Y: pos.y = value; break;
            case Coord.Z: pos.z = value; break;
        }
        transform.localPosition = pos;
    }

    public static void GCForce()
    {
        System.GC.Collect();
    }
}
