// Stand-in for Plugin.NetStandardStorage (CrossStorage): not the real library; the file system of this
// machine, with the app's local storage in the local application data folder.
using System;
using Plugin.NetStandardStorage.Abstractions.Interfaces;

namespace Plugin.NetStandardStorage
{
    public static class CrossStorage
    {
        static readonly Lazy<IFileSystem> Implementation = new Lazy<IFileSystem>(() => new FileSystem());

        public static IFileSystem FileSystem => Implementation.Value;
    }
}
