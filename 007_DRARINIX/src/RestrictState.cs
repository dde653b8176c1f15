/*
 * Restriction state: None, or RestrictDisplayAppScreen when the app screen display is restricted.
 */
namespace DRARINIX
{
    public enum RestrictState
    {
        None,
        RestrictDisplayAppScreen,
    }
}
