using System;

namespace BelriVo.Core.UI
{
    /// <summary>
    /// Tells the linker to keep a member (or, with AllMembers, every member of a type) that is
    /// reached only through reflection, such as the constructors Prism and Unity call.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;

        public bool Conditional;
    }
}
