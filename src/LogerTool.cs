/*
 * Shows one line of text in a white box at the top-left of the top UI canvas, building the box on
 * first use and resizing it to fit the text on each call.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogerTool
{
    static Image showBG;
    static Text showLoger;
    static Font font;
    static int strLong;
    public static void Loger(string str)
    {
        // The Image and Text are created only once; later calls reuse them through the static
        // fields.
        if (showLoger == null)
        {
            GameObject bgGO = new GameObject();
            bgGO.name = "Loger";
            bgGO.transform.SetParent(BelriLix.Singleton<BelriLix.ContextManager>.Instance.TopUICanvas, false);

            showBG = bgGO.AddComponent<Image>();
            showBG.color = Color.white;
            showBG.rectTransform.pivot = new Vector2(0, 1);
            // With the pivot at the box's top-left corner, this places the box 30 units in from
            // the top-left of a screen-sized area centered on the parent.
            showBG.rectTransform.localPosition = new Vector3(Screen.width * -0.5f+30, Screen.height*0.5f-30);

            GameObject logGO = new GameObject();
            logGO.name = "Text";
            logGO.transform.SetParent(bgGO.transform, false);

            showLoger = logGO.AddComponent<Text>();
            showLoger.fontSize = 20;
            font = Font.CreateDynamicFontFromOSFont("Arial", 20);
            showLoger.font = font;
            showLoger.color = Color.black;
            showLoger.rectTransform.anchoredPosition = new Vector2(5,0);
          
        }
        showLoger.text = str;
        CharacterInfo characterInfo = new CharacterInfo();
        strLong = 0;
        // Glyphs must be in the font texture before GetCharacterInfo reports their advance; the
        // summed advances plus 20 units of padding give the width, and the height is fixed at 40.
        font.RequestCharactersInTexture(str, showLoger.fontSize, showLoger.fontStyle);
        foreach (char _char in str)
        {
            font.GetCharacterInfo(_char, out characterInfo, showLoger.fontSize);
            strLong += characterInfo.advance;
        }
        var bgRect = showBG.rectTransform;
        Vector2 size = new Vector2(strLong+20,40);
        showLoger.rectTransform.sizeDelta = size;
        bgRect.sizeDelta = size;
    }
}
