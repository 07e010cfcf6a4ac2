// Replacement of the Easy Save 2 asset: ES2, ES2Writer and ES2Reader keep values in plain binary files
// (one type tag byte per value) under Application.persistentDataPath.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// File helpers. An id is a path under the data folder; '/' and '\' both separate folders, and an id
/// ending with a separator names a folder.
/// </summary>
public static class ES2
{
    public static bool Exists(string id)
    {
        string path = PathOf(id);
        return IsFolder(id) ? Directory.Exists(path) : File.Exists(path);
    }

    public static void Delete(string id)
    {
        string path = PathOf(id);
        if (IsFolder(id))
        {
            if (Directory.Exists(path)) Directory.Delete(path, true);
        }
        else if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    internal static bool IsFolder(string id)
    {
        return id.EndsWith("/") || id.EndsWith("\\");
    }

    internal static string PathOf(string id)
    {
        string[] parts = id.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
        return Path.Combine(Application.persistentDataPath, Path.Combine(parts));
    }

    // Type tags written before each value.
    internal const byte IntTag = 1, FloatTag = 2, BoolTag = 3, StringTag = 4, Vector3Tag = 5, QuaternionTag = 6;
}

/// <summary>
/// Collects written values in memory; Save writes them to the file, making folders as needed.
/// </summary>
public class ES2Writer : IDisposable
{
    private readonly string id;
    private readonly MemoryStream buffer = new MemoryStream();
    private readonly BinaryWriter writer;

    private ES2Writer(string id)
    {
        this.id = id;
        writer = new BinaryWriter(buffer);
    }

    public static ES2Writer Create(string id)
    {
        return new ES2Writer(id);
    }

    public void Write<T>(T value)
    {
        object v = value;
        Type t = typeof(T);
        if (t == typeof(int)) { writer.Write(ES2.IntTag); writer.Write((int)v); }
        else if (t == typeof(float)) { writer.Write(ES2.FloatTag); writer.Write((float)v); }
        else if (t == typeof(bool)) { writer.Write(ES2.BoolTag); writer.Write((bool)v); }
        else if (t == typeof(string))
        {
            writer.Write(ES2.StringTag);
            writer.Write(v != null);
            if (v != null) writer.Write((string)v);
        }
        else if (t == typeof(Vector3))
        {
            Vector3 p = (Vector3)v;
            writer.Write(ES2.Vector3Tag); writer.Write(p.x); writer.Write(p.y); writer.Write(p.z);
        }
        else if (t == typeof(Quaternion))
        {
            Quaternion q = (Quaternion)v;
            writer.Write(ES2.QuaternionTag); writer.Write(q.x); writer.Write(q.y); writer.Write(q.z); writer.Write(q.w);
        }
        else throw new NotSupportedException("ES2Writer cannot write " + t.Name);
    }

    public void Save()
    {
        writer.Flush();
        string path = ES2.PathOf(id);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, buffer.ToArray());
    }

    public void Dispose()
    {
        writer.Dispose();
    }
}

/// <summary>
/// Reads the values of a saved file back in the order they were written. A missing file throws.
/// </summary>
public class ES2Reader : IDisposable
{
    private readonly BinaryReader reader;

    private ES2Reader(string id)
    {
        reader = new BinaryReader(new MemoryStream(File.ReadAllBytes(ES2.PathOf(id))));
    }

    public static ES2Reader Create(string id)
    {
        return new ES2Reader(id);
    }

    public T Read<T>()
    {
        byte tag = reader.ReadByte();
        object v;
        switch (tag)
        {
            case ES2.IntTag: v = reader.ReadInt32(); break;
            case ES2.FloatTag: v = reader.ReadSingle(); break;
            case ES2.BoolTag: v = reader.ReadBoolean(); break;
            case ES2.StringTag: v = reader.ReadBoolean() ? reader.ReadString() : null; break;
            case ES2.Vector3Tag: v = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()); break;
            case ES2.QuaternionTag: v = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()); break;
            default: throw new InvalidDataException("ES2Reader: unknown type tag " + tag);
        }
        if (v != null && !(v is T))
            throw new InvalidCastException("ES2Reader: expected " + typeof(T).Name + " but found " + v.GetType().Name);
        return (T)v;
    }

    public void Dispose()
    {
        reader.Dispose();
    }
}
