using System;
using UnityEngine;
/// <summary>
/// 定点数，用单位精灵直径做1
/// </summary>
public class FixedDigtalTool
{ 
     public const float One = 1;
    //精灵直径的一半
     public const float Half = 0.5f;
    //派
     public const float Pi = 3.1415925f;

    /// <summary>
    /// 旋转矩阵
    /// </summary>
    /// <param name="vec"></param>
    /// <param name="sin"></param>
    /// <param name="cos"></param>
    /// <param name="bits">截位精度 0.00</param>
    /// <returns></returns>
    public static Vector2 Rotate(Vector2 vec,  float sin,  float cos, int bits = 2)
    {
        // This applies the matrix [cos sin; -sin cos] to vec. Each component is rounded to bits
        // decimals, so 2 keeps 0.01 steps.
        var resX = FloatTool.Round(vec.x * cos + vec.y * sin, bits);
        var resY = FloatTool.Round(vec.x * -sin + vec.y * cos, bits);
        var res = new Vector2(resX, resY);

        return res;
    }

     /// <summary>
     /// Quarter turn in place: (1,0) becomes (0,1), and (0,1) becomes (-1,0).
     /// </summary>
     public static void RotateRight(ref Vector2 vec)
     {
         var tx = vec.x;
         vec.x = -vec.y;
         vec.y = tx;
     }

    

     /// <summary>
     /// Square root rounded to bits decimals. A negative f gives NaN from Mathf.Sqrt.
     /// </summary>
     public static float Sqrt( float f, int bits = 2)
     {
         var a = FloatTool.Round(Mathf.Sqrt(f), bits);
         return a;
	}
    /// <summary>
    /// 点乘
    /// </summary>
    /// <param name="srcX"></param>
    /// <param name="srcY"></param>
    /// <param name="otherX"></param>
    /// <param name="otherY"></param>
    /// <param name="bits"></param>
    /// <returns></returns>
    public static float Dot( float srcX,  float srcY,  float otherX,  float otherY, int bits = 2)
    {
        // The dot product is rounded once after summing, not per term.
        var a = FloatTool.Round(srcX * otherX + srcY * otherY, bits);
        return a;
    }
	
  

}
