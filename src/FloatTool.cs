/*
 * Rounding, truncation and fixed-point conversion helpers for floats and Unity vectors, with
 * precision given as a count of decimal places.
 */
using UnityEngine;

public class FloatTool
{
    public static int FloatToInt( float number)
    {
        // Scales by 10000 and truncates toward zero, so 1.23456 becomes 12345, and IntToFloat
        // turns that back into about 1.2345.
        int t = (int)( number * 10000);
        return t;
    }
    public static float IntToFloat(int number)
    {
        var f = ( number / 10000.0f);
        return f;
    }

    public static int RoundToInt(float number)
    {
        // System.Math.Round uses banker's rounding by default: 2.5 gives 2 and 3.5 gives 4.
        int a = (int)System.Math.Round(number, 0);
        return a;
    }
    public static Vector2 RoundVector2(Vector2 vec, int bits = 4)
    {
        Vector2 a = new Vector2(Round(vec.x, bits), Round(vec.y, bits));
        return a;
    }

    public static Vector3 RoundVector3(Vector3 vec,int bits=4)
    {
        Vector3 a = new Vector3(Round(vec.x, bits), Round(vec.y, bits), Round(vec.z, bits));
        return a;
    }

    public static Quaternion RoundRotation(Quaternion rot, int bits = 4)
     {
        Quaternion a= new Quaternion(Round(rot.x, bits), Round(rot.y, bits), Round(rot.z, bits), Round(rot.w, bits));
        return a;
	}

    public static float Round(float number,int bits=4)
    {

        float a = number;
        // Midpoints round to even here too, and the value goes through double and back to float.
        a = (float)System.Math.Round(a, bits);
        return a;
    }

    /// <param name="number"></param>
    /// <param name="bits">保留小数位数</param>
    /// <returns></returns>
    public static float Trim(float number, int bits = 4)
    {
        float result = number;
        float power = 1.0f;
        switch (bits)
        {
            case 1://0.0
                power = 10.0f;
                break;
            case 2://0.00
                power = 100.0f;
                break;
            case 3://0.000
                power = 1000.0f;
                break;
            default:
                power = (float)System.Math.Pow(10, bits);
                break;
        }
        // The int cast drops the rest of the fraction toward zero rather than rounding:
        // Trim(1.239f, 2) gives 1.23 and Trim(-1.239f, 2) gives -1.23.
        int toInt = (int)(number * power);
        result = toInt / power;
        return result;
    }
}
