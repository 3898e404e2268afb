/*
 * Caches the screen's width-to-height ratio on first access and sorts it into an aspect bucket,
 * treating 1.6 as the default. It also tweens button colors and resizes NGUI widgets to fit a box,
 * a fixed height or a fixed width while keeping their proportions.
 */
using UnityEngine;

public static class UIHelper
{
    /// <summary>
    /// A negative value means not yet computed; all three screen properties trigger the computation
    /// through screenRatio.
    /// </summary>
    private static float _screenRatio = -1f;
    private static bool _isNotDefaultScreen = true;
    private static ScreenAspect _screenAspect = ScreenAspect.Unknown;
    
    public static float screenRatio
    {
        get {
            if (_screenRatio < 0f)
            {
                // Computed only once, so later changes to the screen size are not picked up.
                _screenRatio = 1f * Screen.width / Screen.height;
                // The default screen is any ratio within 0.05 of 1.6; for example, 1280x800 gives
                // exactly 1.6.
                _isNotDefaultScreen = Mathf.Abs(screenRatio - 1.6f) > 0.05f;
				
                // Example: 1280x720 gives 1.7778, inside 1.76 to 1.785, so it is SixteenToNine.
                // Any ratio outside every range, 1.6 included, falls to SixteenToTen.
                if (screenRatio > 1.76f && screenRatio < 1.785f) // 16:9
                {
                    _screenAspect = ScreenAspect.SixteenToNine;
                }
                else if (screenRatio > 1.69f && screenRatio < 1.71f) // 1.7, 17:10, custom
                {
                    _screenAspect = ScreenAspect.SeventeenToTen;
                }
                else if (screenRatio > 1.32f && screenRatio < 1.34f) // 4:3
                {
                    _screenAspect = ScreenAspect.FourToThree;
                }
                else if (screenRatio > 1.49f && screenRatio < 1.51f) // 3:2
                {
                    _screenAspect = ScreenAspect.ThreeToTwo;
                }
                else
                {
                    _screenAspect = ScreenAspect.SixteenToTen; // 16:10
                }
            }
            return _screenRatio;
        }
    }
    
    public static bool isNotDefaultScreen
    {
        get {
            if (_screenRatio < 0f) {
                // Reading screenRatio runs the classification; the assignment only stores the same
                // value.
                _screenRatio = screenRatio; // Initialization
            }
            return _isNotDefaultScreen;
        }
    }
    
    public static ScreenAspect screenAspect
    {
        get {
            if (_screenRatio < 0f) {
                _screenRatio = screenRatio; // Initialization
            }
            return _screenAspect;
        }
    }
    
    public static int screenWidthPixels // In fact, screen height is 800 pixels
    {
        get {
            // The screen is treated as 800 units tall, so a 16:9 screen gives floor(1.7778*800) =
            // 1422.
            return Mathf.FloorToInt(screenRatio * 800f);
        }
    }
    
    public static void ToggleButtonColor(GameObject go, bool isEnabled)
    {
        // Enabled buttons tween to white and disabled ones to grey, over 0.2 seconds.
        Color color = isEnabled ? Color.white : Color.grey;
        TweenColor.Begin(go, 0.2f, color);
    }
	
	static void Scale(int initWidth, int initHeight, int maxWidth, int maxHeight, out int newWidth, out int newHeight)
	{
		float curRatio = 1f * initWidth / initHeight;
		float maxRatio = 1f * maxWidth / maxHeight;
		// A wider-than-box shape is limited by width, a taller one by height. An equal ratio that
		// overflows both is limited by width.
		if (curRatio >= maxRatio && initWidth > maxWidth)
		{
			// Example: 400x200 in a 300x300 box has ratio 2, at least 1, and is too wide, giving
			// 300x150.
			newWidth = maxWidth;
			newHeight = Mathf.RoundToInt(maxWidth / curRatio);
		}
		else if (curRatio < maxRatio && initHeight > maxHeight)
		{
			// Example: 100x400 in a 300x300 box has ratio 0.25 and is too tall, giving 75x300.
			newWidth = Mathf.RoundToInt(maxHeight * curRatio);
			newHeight = maxHeight;
		}
		else
		{
			// The size already fits, so it is kept; this overload never enlarges.
			newWidth = initWidth;
			newHeight = initHeight;
		}
	}
	
	static void Scale(int initWidth, int initHeight, int fixHeight, out int newWidth, out int newHeight)
	{
		float curRatio = 1f * initWidth / initHeight;
		// Unlike the box fit, this can enlarge. Example: 200x100 at fixHeight 50 gives 100x50.
		newWidth = Mathf.RoundToInt(fixHeight * curRatio);
		newHeight = fixHeight;
	}
	
	public static void ScaleFixWidth(int initWidth, int initHeight, int fixWidth, out int newWidth, out int newHeight)
	{
		float curRatio = 1f * initWidth / initHeight;
		// Example: 200x100 at fixWidth 50 gives ratio 2 and height 25.
		newHeight = Mathf.RoundToInt(fixWidth / curRatio);
		newWidth = fixWidth;
	}
	
	public static void MakePixelPerfect(UIWidget uiWidget, int maxWidth, int maxHeight)
	{
		// Unlocking the aspect lets width and height be set separately. MakePixelPerfect first
		// gives the widget its pixel-perfect size, which is then scaled into the box.
		uiWidget.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		uiWidget.MakePixelPerfect();
		int newWidth = 0; int newHeight = 0;
		Scale(uiWidget.width, uiWidget.height, maxWidth, maxHeight, out newWidth, out newHeight);
		uiWidget.width = newWidth;
		uiWidget.height = newHeight;
	}
	
	public static void MakePixelPerfect(UIWidget uiWidget, int fixHeight)
	{
		// Same sequence as above, but scaled to a fixed height.
		uiWidget.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		uiWidget.MakePixelPerfect();
		int newWidth = 0; int newHeight = 0;
		Scale(uiWidget.width, uiWidget.height, fixHeight, out newWidth, out newHeight);
		uiWidget.width = newWidth;
		uiWidget.height = newHeight;
	}
	
	public static void MakePixelPerfectFixWidth(UIWidget uiWidget, int fixWidth)
	{
		// Same sequence again, scaled to a fixed width.
		uiWidget.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		uiWidget.MakePixelPerfect();
		int newWidth = 0; int newHeight = 0;
		ScaleFixWidth(uiWidget.width, uiWidget.height, fixWidth, out newWidth, out newHeight);
		uiWidget.width = newWidth;
		uiWidget.height = newHeight;
	}
}
