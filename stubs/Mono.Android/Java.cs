// Stand-in for Android (Mono.Android): not the real Mono.Android. The java.lang, java.io, java.util and
// java.security classes the project calls, done with .NET.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    [Register("java/lang/Object")]
    public class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        public Object() { }
        public Object(IntPtr handle, JniHandleOwnership transfer) { Handle = handle; }
        public IntPtr Handle { get; private set; }
        public virtual JniPeerMembers JniPeerMembers => null;
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;
        protected virtual Type ThresholdType => GetType();
        public Class Class => new Class(GetType());
        protected void SetHandle(IntPtr value, JniHandleOwnership transfer) { Handle = value; }
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class => null;
        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class => null;
        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
    }

    public interface ICharSequence : IJavaObject
    {
        int Length();
    }

    [Register("java/lang/String")]
    public sealed class String : Object, ICharSequence, IComparable
    {
        private readonly string value;
        public String(string value) { this.value = value ?? ""; }
        public int Length() => value.Length;
        public char CharAt(int index) => value[index];
        public int CodePointAt(int index) => char.ConvertToUtf32(value, index);
        public int OffsetByCodePoints(int index, int codePointOffset)
        {
            for (int i = 0; i < codePointOffset; i++) index += char.IsSurrogatePair(value, index) ? 2 : 1;
            return index;
        }
        public string SubSequence(int start, int end) => value.Substring(start, end - start);
        public byte[] GetBytes() => System.Text.Encoding.UTF8.GetBytes(value);
        public static string ValueOf(int value) => value.ToString();
        public int CompareTo(object obj) => string.CompareOrdinal(value, obj?.ToString());
        public override string ToString() => value;
        public override bool Equals(object obj) => obj is String s && s.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    [Register("java/lang/Boolean")]
    public sealed class Boolean : Object
    {
        public static readonly Class Type = new Class(typeof(bool));
        private readonly bool value;
        public Boolean(bool value) { this.value = value; }
        public override string ToString() => value ? "true" : "false";
    }

    [Register("java/lang/Integer")]
    public sealed class Integer : Object
    {
        public static readonly Class Type = new Class(typeof(int));
        private readonly int value;
        public Integer(int value) { this.value = value; }
        public int IntValue() => value;
        public override string ToString() => value.ToString();
    }

    [Register("java/lang/Long")]
    public sealed class Long : Object
    {
        public static readonly Class Type = new Class(typeof(long));
        private readonly long value;
        public Long(long value) { this.value = value; }
        public long LongValue() => value;
        public override string ToString() => value.ToString();
    }

    /// <summary>A java.lang.Class over the .NET type that stands for it.</summary>
    public sealed class Class : Object
    {
        public Class(Type type) { Type = type; }
        internal Type Type { get; }
        public string Name => Type.FullName;
        public string CanonicalName => Type.FullName?.Replace('+', '.');
        public static Class FromType(Type type) => new Class(type);
        public static Class ForName(string className)
        {
            var jni = className.Replace('.', '/');
            foreach (var t in typeof(Class).Assembly.GetTypes())
                if (t.GetCustomAttribute<RegisterAttribute>(false)?.Name == jni)
                    return new Class(t);
            throw new ClassNotFoundException(className);
        }
        internal static string Norm(string name) => name.Replace("_", "").ToLowerInvariant();
        public Reflect.Method GetMethod(string name, params Class[] parameterTypes)
        {
            var count = parameterTypes?.Length ?? 0;
            var m = Type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .FirstOrDefault(x => Norm(x.Name) == Norm(name) && x.GetParameters().Length == count);
            if (m == null)
                throw new NoSuchMethodException(name);
            return new Reflect.Method(m);
        }
        public Reflect.Field GetField(string name)
        {
            var f = Type.GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(x => Norm(x.Name) == Norm(name));
            if (f == null)
                throw new NoSuchFieldException(name);
            return new Reflect.Field(f);
        }
        public override string ToString() => "class " + Name;
    }

    public class Throwable : System.Exception, IJavaObject
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception cause) : base(message, cause) { }
        public IntPtr Handle => IntPtr.Zero;
        public static Throwable FromException(System.Exception e) => e as Throwable ?? new Throwable(e.Message, e);
        public void Dispose() { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, System.Exception cause) : base(message, cause) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message) { }
    }

    public class SecurityException : RuntimeException
    {
        public SecurityException(string message) : base(message) { }
    }

    public class IndexOutOfBoundsException : RuntimeException
    {
        public IndexOutOfBoundsException() { }
        public IndexOutOfBoundsException(string message) : base(message) { }
    }

    public class UnsupportedOperationException : RuntimeException
    {
        public UnsupportedOperationException(string message) : base(message) { }
    }

    public class ReflectiveOperationException : Exception
    {
        public ReflectiveOperationException(string message) : base(message) { }
    }

    public class ClassNotFoundException : ReflectiveOperationException
    {
        public ClassNotFoundException(string message) : base(message) { }
    }

    public class NoSuchMethodException : ReflectiveOperationException
    {
        public NoSuchMethodException(string message) : base(message) { }
    }

    public class NoSuchFieldException : ReflectiveOperationException
    {
        public NoSuchFieldException(string message) : base(message) { }
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    public class Thread : Object
    {
        [ThreadStatic] private static Thread current;
        public long Id { get; } = System.Environment.CurrentManagedThreadId;
        public static Thread CurrentThread() => current ??= new Thread();
        public static void Sleep(long millis) => System.Threading.Thread.Sleep((int)millis);
    }
}

namespace Java.Text
{
    public class NumberFormat : Java.Lang.Object
    {
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Method : Java.Lang.Object
    {
        private readonly MethodInfo method;
        internal Method(MethodInfo method) { this.method = method; }
        public Java.Lang.Object Invoke(Java.Lang.Object obj, params object[] args)
        {
            var ps = method.GetParameters();
            var values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                var a = args[i];
                values[i] = a is Java.Lang.String s && ps[i].ParameterType == typeof(string) ? s.ToString() : a;
            }
            var result = method.Invoke(method.IsStatic ? null : obj, values);
            return result as Java.Lang.Object ?? (result is string str ? new Java.Lang.String(str) : null);
        }
    }

    public sealed class Field : Java.Lang.Object
    {
        private readonly FieldInfo field;
        internal Field(FieldInfo field) { this.field = field; }
        public int GetInt(Java.Lang.Object obj) => Convert.ToInt32(field.GetValue(null));
    }

    public static class Array
    {
        public static Java.Lang.Object NewInstance(Class componentType, int length) => new ArrayObject(System.Array.CreateInstance(componentType.Type, length));
        public static void Set(object array, int index, long value) => ((System.Array)(array is ArrayObject a ? a.Value : array)).SetValue(value, index);

        private sealed class ArrayObject : Java.Lang.Object
        {
            public ArrayObject(System.Array value) { Value = value; }
            public System.Array Value { get; }
        }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
        public IOException(string message, System.Exception cause) : base(message, cause) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }

    /// <summary>A java.io.File over a path of the real file system.</summary>
    [Register("java/io/File")]
    public class File : Java.Lang.Object
    {
        public static readonly string Separator = "/";
        public File(string path) { Path = path; }
        public File(File parent, string child) : this(System.IO.Path.Combine(parent.Path, child)) { }
        public File(string parent, string child) : this(System.IO.Path.Combine(parent, child)) { }
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string CanonicalPath => System.IO.Path.GetFullPath(Path);
        public File CanonicalFile => new File(CanonicalPath);
        public string Name => System.IO.Path.GetFileName(Path.TrimEnd('/'));
        public string Parent => System.IO.Path.GetDirectoryName(AbsolutePath.TrimEnd('/'));
        public bool IsDirectory => System.IO.Directory.Exists(Path);
        public bool IsFile => System.IO.File.Exists(Path);
        public long FreeSpace => new System.IO.DriveInfo(AbsolutePath).AvailableFreeSpace;
        public bool Exists() => IsFile || IsDirectory;
        public long Length() => IsFile ? new System.IO.FileInfo(Path).Length : 0;
        public bool Mkdirs()
        {
            if (Exists()) return false;
            System.IO.Directory.CreateDirectory(Path);
            return true;
        }
        public bool Delete()
        {
            if (IsFile) { System.IO.File.Delete(Path); return true; }
            if (IsDirectory && !System.IO.Directory.EnumerateFileSystemEntries(Path).Any()) { System.IO.Directory.Delete(Path); return true; }
            return false;
        }
        public override string ToString() => Path;
        public override bool Equals(object obj) => obj is File f && f.AbsolutePath == AbsolutePath;
        public override int GetHashCode() => AbsolutePath.GetHashCode();
    }

    /// <summary>A java.io.InputStream over a .NET stream (read returns -1 at the end).</summary>
    public class InputStream : Java.Lang.Object
    {
        protected readonly System.IO.Stream BaseStream;
        public InputStream(System.IO.Stream stream) { BaseStream = stream; }
        public virtual int Read(byte[] buffer) => Read(buffer, 0, buffer.Length);
        public virtual int Read(byte[] buffer, int offset, int count)
        {
            if (count == 0) return 0;
            var n = BaseStream.Read(buffer, offset, count);
            return n == 0 ? -1 : n;
        }
        public virtual void Close() => BaseStream.Dispose();
        protected override void Dispose(bool disposing) { if (disposing) BaseStream.Dispose(); }
    }

    /// <summary>A java.io.OutputStream over a .NET stream.</summary>
    public class OutputStream : Java.Lang.Object
    {
        protected readonly System.IO.Stream BaseStream;
        public OutputStream(System.IO.Stream stream) { BaseStream = stream; }
        public virtual void Write(byte[] buffer) => Write(buffer, 0, buffer.Length);
        public virtual void Write(byte[] buffer, int offset, int count) => BaseStream.Write(buffer, offset, count);
        public virtual void Flush() => BaseStream.Flush();
        public virtual void Close() => BaseStream.Dispose();
        protected override void Dispose(bool disposing) { if (disposing) BaseStream.Dispose(); }
    }

    public class ByteArrayOutputStream : OutputStream
    {
        public ByteArrayOutputStream() : base(new System.IO.MemoryStream()) { }
        public byte[] ToByteArray() => ((System.IO.MemoryStream)BaseStream).ToArray();
    }
}

namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        private readonly System.Globalization.CultureInfo culture;
        public Locale(string language) : this(new System.Globalization.CultureInfo(language)) { }
        private Locale(System.Globalization.CultureInfo culture) { this.culture = culture; }
        public static Locale English => new Locale("en");
        public static Locale Default => new Locale(System.Globalization.CultureInfo.CurrentCulture);
        public override string ToString() => culture.Name.Replace('-', '_');
        public override bool Equals(object obj) => obj is Locale l && l.culture.Name == culture.Name;
        public override int GetHashCode() => culture.Name.GetHashCode();
    }

    public abstract class ResourceBundle : Java.Lang.Object
    {
    }
}

namespace Java.Util.Concurrent
{
    public enum TimeUnit { Nanoseconds, Microseconds, Milliseconds, Seconds, Minutes, Hours }

    internal static class TimeUnitExtensions
    {
        public static TimeSpan ToTimeSpan(this TimeUnit unit, long value) => unit switch
        {
            TimeUnit.Nanoseconds => TimeSpan.FromTicks(value / 100),
            TimeUnit.Microseconds => TimeSpan.FromTicks(value * 10),
            TimeUnit.Milliseconds => TimeSpan.FromMilliseconds(value),
            TimeUnit.Seconds => TimeSpan.FromSeconds(value),
            TimeUnit.Minutes => TimeSpan.FromMinutes(value),
            TimeUnit.Hours => TimeSpan.FromHours(value),
            _ => TimeSpan.FromDays(value),
        };
    }

    /// <summary>A bounded queue: Offer fails when full, Poll gives null when empty.</summary>
    public class ArrayBlockingQueue : Java.Lang.Object
    {
        private readonly Queue<Java.Lang.Object> items = new Queue<Java.Lang.Object>();
        private readonly int capacity;
        public ArrayBlockingQueue(int capacity) { this.capacity = capacity; }
        public bool Offer(Java.Lang.Object item)
        {
            lock (items)
            {
                if (items.Count >= capacity) return false;
                items.Enqueue(item);
                return true;
            }
        }
        public Java.Lang.Object Poll()
        {
            lock (items)
                return items.Count == 0 ? null : items.Dequeue();
        }
    }
}

namespace Java.Util.Regex
{
    public sealed class Pattern : Java.Lang.Object
    {
        private readonly System.Text.RegularExpressions.Regex regex;
        private Pattern(string pattern) { regex = new System.Text.RegularExpressions.Regex(pattern); }
        public static Pattern Compile(string pattern) => new Pattern(pattern);
        public Matcher Matcher(string input) => new Matcher(regex, input);
    }

    public sealed class Matcher : Java.Lang.Object
    {
        private readonly System.Text.RegularExpressions.Regex regex;
        private readonly string input;
        private System.Text.RegularExpressions.Match match;
        internal Matcher(System.Text.RegularExpressions.Regex regex, string input) { this.regex = regex; this.input = input; }
        public bool Matches()
        {
            var m = regex.Match(input);
            while (m.Success && !(m.Index == 0 && m.Length == input.Length))
                m = m.NextMatch();
            match = m.Success ? m : null;
            if (match == null)
            {
                var anchored = new System.Text.RegularExpressions.Regex("^(?:" + regex + ")$", regex.Options);
                var a = anchored.Match(input);
                match = a.Success ? a : null;
            }
            return match != null;
        }
        public bool Find()
        {
            match = match == null ? regex.Match(input) : match.NextMatch();
            return match.Success;
        }
        public int End() => match.Index + match.Length;
    }
}

namespace Java.Security
{
    public class GeneralSecurityException : Java.Lang.Exception
    {
        public GeneralSecurityException(string message) : base(message) { }
    }

    public class NoSuchAlgorithmException : GeneralSecurityException
    {
        public NoSuchAlgorithmException(string message) : base(message) { }
    }

    public sealed class MessageDigest : Java.Lang.Object
    {
        private readonly string algorithm;
        private MessageDigest(string algorithm) { this.algorithm = algorithm; }
        public static MessageDigest GetInstance(string algorithm)
        {
            switch (algorithm.ToUpperInvariant().Replace("-", ""))
            {
                case "SHA": case "SHA1": case "SHA256": case "MD5": return new MessageDigest(algorithm.ToUpperInvariant().Replace("-", ""));
                default: throw new NoSuchAlgorithmException(algorithm);
            }
        }
        public byte[] Digest(byte[] input) => algorithm switch
        {
            "SHA256" => System.Security.Cryptography.SHA256.HashData(input),
            "MD5" => System.Security.Cryptography.MD5.HashData(input),
            _ => System.Security.Cryptography.SHA1.HashData(input),
        };
    }
}

namespace Javax.Crypto
{
    public enum CipherMode { EncryptMode = 1, DecryptMode = 2 }

    /// <summary>A javax.crypto.Cipher for AES/CBC/PKCS5Padding, over .NET's Aes.</summary>
    public sealed class Cipher : Java.Lang.Object
    {
        private CipherMode mode;
        private byte[] key;
        private byte[] iv;
        private Cipher() { }
        public static Cipher GetInstance(string transformation, string provider)
        {
            if (!transformation.StartsWith("AES", StringComparison.OrdinalIgnoreCase))
                throw new Java.Security.NoSuchAlgorithmException(transformation);
            return new Cipher();
        }
        public void Init(CipherMode opmode, Spec.SecretKeySpec key, Spec.IvParameterSpec iv)
        {
            mode = opmode;
            this.key = key.GetEncoded();
            this.iv = iv.GetIV();
        }
        internal System.Security.Cryptography.ICryptoTransform CreateTransform()
        {
            var aes = System.Security.Cryptography.Aes.Create();
            aes.Key = key;
            aes.IV = iv;
            aes.Mode = System.Security.Cryptography.CipherMode.CBC;
            aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            return mode == CipherMode.EncryptMode ? aes.CreateEncryptor() : aes.CreateDecryptor();
        }
    }

    public class CipherOutputStream : Java.IO.OutputStream
    {
        public CipherOutputStream(System.IO.Stream stream, Cipher cipher)
            : base(new System.Security.Cryptography.CryptoStream(stream, cipher.CreateTransform(), System.Security.Cryptography.CryptoStreamMode.Write)) { }
        public override void Flush() { }
        public override void Close() => BaseStream.Dispose();
    }

    public class CipherInputStream : Java.IO.InputStream
    {
        public CipherInputStream(System.IO.Stream stream, Cipher cipher)
            : base(new System.Security.Cryptography.CryptoStream(stream, cipher.CreateTransform(), System.Security.Cryptography.CryptoStreamMode.Read)) { }
    }
}

namespace Javax.Crypto.Spec
{
    public sealed class SecretKeySpec : Java.Lang.Object
    {
        private readonly byte[] key;
        public SecretKeySpec(byte[] key, string algorithm) { this.key = (byte[])key.Clone(); Algorithm = algorithm; }
        public string Algorithm { get; }
        public byte[] GetEncoded() => (byte[])key.Clone();
    }

    public sealed class IvParameterSpec : Java.Lang.Object
    {
        private readonly byte[] iv;
        public IvParameterSpec(byte[] iv) { this.iv = (byte[])iv.Clone(); }
        public byte[] GetIV() => (byte[])iv.Clone();
    }
}
