// Stand-in for Plugin.NetStandardStorage (CreationCollisionOption, NameCollisionOption): not the real library.
namespace Plugin.NetStandardStorage.Abstractions.Types
{
    public enum CreationCollisionOption
    {
        GenerateUniqueName,
        ReplaceExisting,
        FailIfExists,
        OpenIfExists,
    }

    public enum NameCollisionOption
    {
        GenerateUniqueName,
        ReplaceExisting,
        FailIfExists,
    }
}
