/// <summary>
/// Index helpers for arrays and lists that wrap around.
/// </summary>
public static class ArrayHelpers
{
    /// <summary>
    /// The index before i; the one before 0 is the last, length - 1.
    /// </summary>
    public static int prevIndex(int i, int length)
    {
        return i > 0 ? i - 1 : length - 1;
    }
}
