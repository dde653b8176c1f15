// Stand-in for Realm (Realms): not the real library; the attributes the project's model classes carry.
using System;

namespace Realms
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IndexedAttribute : Attribute { }

    /// <summary>A property with this attribute is not stored.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IgnoredAttribute : Attribute { }

    /// <summary>An IQueryable property listing the objects whose named property points to this one.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class BacklinkAttribute : Attribute
    {
        public string Property { get; }
        public BacklinkAttribute(string property) { Property = property; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }

    /// <summary>Marks a class whose properties read and write the store through GetValue/SetValue.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class WovenAttribute : Attribute
    {
        public Type HelperType { get; }
        public WovenAttribute(Type helperType) { HelperType = helperType; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class WovenPropertyAttribute : Attribute { }
}
