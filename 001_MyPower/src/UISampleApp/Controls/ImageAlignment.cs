/*
 * Two values, Left then Right, so Left is the default zero value.
 */
namespace UISampleApp.Controls
{
    public enum ImageAlignment { Left, Right }
}
