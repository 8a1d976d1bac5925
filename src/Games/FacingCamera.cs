/*
 * Camera-facing choice; None is value 0 and thus the default.
 */
namespace RENNOTIA.Town.Games
{
    public enum FacingCamera
    {
        None,
        Forward,
        Inverse,
    }
}
