using UnityEngine;

public static class Utilities
{
    public delegate T MapFunc<T>(T input);
    
    /// <summary>
    /// Scale a Vector3 each axis by different values allowing for asymmetrical scaling.
    /// </summary>
    /// <param name="input">The Vector3 to be scaled.</param>
    /// <param name="xMultPlus">Scaling multiplier for the x-axis for positive values.</param>
    /// <param name="xMultMinus">Scaling multiplier for the x-axis for negative values.</param>
    /// <param name="yMultPlus">Scaling multiplier for the y-axis for positive values.</param>
    /// <param name="yMultMinus">Scaling multiplier for the y-axis for negative values.</param>
    /// <param name="zMultPlus">Scaling multiplier for the z-axis for positive values.</param>
    /// <param name="zMultMinus">Scaling multiplier for the z-axis for negative values.</param>
    /// <returns>Newly scaled Vector3.</returns>
    public static Vector3 Scale6(Vector3 input, float xMultPlus, float xMultMinus, float yMultPlus, float yMultMinus, float zMultPlus, float zMultMinus)
    {
        // Zero uses the minus multiplier, but the result is zero either way.
        return new Vector3(
            (input.x > 0f ? xMultPlus : xMultMinus) * input.x,
            (input.y > 0f ? yMultPlus : yMultMinus) * input.y,
            (input.z > 0f ? zMultPlus : zMultMinus) * input.z);
    }

    /// <summary>
    /// Cuts the float's default ToString form down to decimalPlaces digits without rounding: 3.789
    /// with 2 gives "3.78".
    /// </summary>
    public static string TruncateToStr(float input, int decimalPlaces = 0)
    {
        // Splitting on '.' relies on a culture that prints a period as the decimal separator.
        var split = input.ToString().Split('.');
        if (split.Length == 1)
            return split[0];
        var whole = split[0];
        var dec = split[1];
        // When there are fewer digits than asked for, all of them are kept, with no zero padding:
        // 1.5 with 3 gives "1.5".
        if (decimalPlaces > dec.Length)
            return whole + "." + dec;
        // With decimalPlaces 0 the result keeps a trailing period, e.g. "3.".
        return whole + "." + dec.Substring(0, decimalPlaces);
    }

    /// <summary>
    /// Returns a new array and leaves the source unchanged; the mapped values must be of the same
    /// type T.
    /// </summary>
    public static T[] Map<T>(this T[] array, MapFunc<T> mapFunction)
    {
        var newArr = new T[array.Length];
        for (var i = 0; i < array.Length; i++)
        {
            newArr[i] = mapFunction(array[i]);
        }

        return newArr;
    }
}
