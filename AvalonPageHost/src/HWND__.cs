/// <summary>
/// The native window handle type: an HWND__* is the parent window's handle.
/// </summary>
public struct HWND__
{
    public int unused;
}
