/// <summary>
/// Comic script numbers (file comicNNNN) of the H4050 special-move scenes that Space starts in Controll.
/// The numbers are a guess: no data names them. They sit beside the base script 2992; SearchScriptLine
/// gives null for a script that is not loaded, and Controll then does nothing.
/// </summary>
public enum eMGScrlInfo
{
    GasTarbin = 2993,
    GasTarbin2 = 2994,
    GasTarbin3 = 2995,
}
