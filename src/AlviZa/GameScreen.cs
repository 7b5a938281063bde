/*
 * Fits an orthographic camera to one of a fixed set of design resolutions and stores the resulting
 * play-area size and scale factors for other code to query. Every Adjust overload ends in a
 * version that takes an explicit screen width and height. That version looks up the mode's design
 * size, stretches the design height to the screen's aspect ratio (capped at 1.785), sets the
 * camera's orthographic size, and derives f_screenScale, f_positionScale, f_width and f_height.
 * The GameCamera variant also lays four cover sprites over any excess area, the Camera variant
 * only computes values, and GetAdjustCameraSetting recomputes them from a given orthographic size
 * without touching a camera. The getters return what the last of these calls stored, so sizes and
 * ranges read 0 until one has run.
 */
using UnityEngine;

namespace AlviZa
{
  public class GameScreen : Task
  {
    /// <summary>
    /// Each member's name gives the width x height design size that ResolutionToPixel returns for
    /// it. Portrait and landscape pairs, such as Mode640x960 and Mode960x640, are separate members.
    /// </summary>
    public enum ResolutionMode
    {
      Mode640x960,
      Mode320x480,
      Mode480x720,
      Mode360x540,
      Mode380x570,
      Mode375x562,
      Mode768x1152,
      Mode414x736,
      Mode960x640,
      Mode570x380,
      Mode720x1280,
    }

    /// <summary>
    /// Visible play-area size in design units after an adjust call. f_width becomes the screen
    /// width times f_screenScale and f_height the stretched design height, and both are then
    /// divided by f_positionScale.
    /// </summary>
    private float f_width = 0;
    private float f_height = 0;
    /// <summary>
    /// Design size of the mode, or the sizes passed to GetAdjustCameraSetting. The offset getters
    /// measure how far the play area reaches beyond it.
    /// </summary>
    private float f_originWidth = 0;
    private float f_originHeight = 0;
    private ResolutionMode f_resolution = ResolutionMode.Mode640x960;
    /// <summary>
    /// Cover sprites created on the first GameCamera Adjust and reused afterwards: index 0 and 1
    /// cover the left and right margins, 2 and 3 the top and bottom.
    /// </summary>
    private Sprite[] f_sprites = new Sprite[4];
    /// <summary>
    /// Design units per screen pixel, taken from whichever axis fits (see the camSize test in
    /// Adjust).
    /// </summary>
    private float f_screenScale = 1.0f;
    private float f_positionScale = 1.0f;

    public GameScreen()
    {
    }

    public override void OnAwake()
    {
      base.OnAwake();
    }

    /// <summary>
    /// Always uses Mode640x960 with the color from Utility.ToColor(0,0,0,255); it does not pick a
    /// mode from the screen.
    /// </summary>
    public void AdjustAutoResolution(GameCamera mainCamera)
    {
      Adjust( mainCamera, ResolutionMode.Mode640x960, Utility.ToColor(0,0,0,255));
    }

    public void Adjust(GameCamera mainCamera, ResolutionMode resolution = ResolutionMode.Mode640x960)
    {
      Adjust( mainCamera, resolution, Utility.ToColor(0,0,0,255));
    }

    /// <summary>
    /// Reads the current Screen.width and Screen.height; the overload taking sw and sh lets a
    /// caller supply another size.
    /// </summary>
    public void Adjust(GameCamera mainCamera, ResolutionMode resolution, Color color)
    {
      float sw = Screen.width;
      float sh = Screen.height;
      Adjust(mainCamera, resolution, color, sw, sh);
    }

    /// <summary>
    /// Order matters here. vw and vh below are measured against the design-sized f_width and
    /// f_height before those fields are overwritten, and the cover sprites are then placed using
    /// the overwritten values.
    /// </summary>
    public void Adjust(GameCamera mainCamera, ResolutionMode resolution, Color color, float sw, float sh)
    {
      f_resolution = resolution;

      Camera camera = mainCamera.GetCamera();

      // サイズ決定
      Vector2 pixel = ResolutionToPixel();
      float cw = pixel.x;
      float ch = pixel.y;
      f_originWidth = cw;
      f_originHeight = ch;

      dlog("________ sw:" + sw);
      dlog("________ sh:" + sh);
      dlog("________ cw:" + cw);
      dlog("________ ch:" + ch);

      // p is the height-to-width ratio capped at 1.785, and ch is made to follow the screen shape.
      // With Mode640x960 on 1080x1920, p = 1.7778 and ch = 1137.8. On 1080x2400, p is capped and
      // ch = 640 * 1.785 = 1142.4.
      float p = sh / sw;
      if( p > 1.785f ) {
        p = 1.785f;
      }
      ch = cw * p;

      dlog("__________  ch:" + ch + " p " + p + " cw " + cw);

      // カメラレンジ指定
      Rect rect = new Rect(0,0,cw,ch);
      camera.rect = rect;

      dlog("__________  camera.rect:" + camera.rect);

      // カメラサイズ指定
      float camSize = ch/2.0f;
      // While p is uncapped, ch = cw*sh/sw makes sh/ch equal sw/cw up to rounding, so this branch
      // runs only on screens taller than the cap. It then enlarges the orthographic size to keep
      // the full design width: on 1080x2400, camSize = (2400/1080) * 320 = 711.1 instead of 571.2.
      if( (sh/ch) > (sw/cw) ) {
        camSize = (sh/sw) * (cw/2);
      }
      camera.orthographicSize = camSize;

      dlog("__________  camera.orthographicSize:" + camera.orthographicSize);

      // スクリーンサイズ決定
      f_width = cw;
      f_height = ch;

      // Exact float comparison that is true only when the branch above changed camSize. Width then
      // fits and the scale is cw/sw (640/1080 = 0.5926); otherwise height fits and the scale is
      // ch/sh.
      if( camSize != ch/2.0f ) {
        dlog("__________ cw:" + cw);
        dlog("__________ sw:" + sw);
        f_screenScale = cw/sw;
      }
      else {
        dlog("__________ ch:" + ch);
        dlog("__________ sh:" + sh);
        f_screenScale = ch/sh;
      }

      // Modes without their own branch, including Mode720x1280, fall to the else and get 1.0.
      if( f_resolution == ResolutionMode.Mode320x480 ) {
        f_positionScale = 0.84210527f;
      }
      else if ( f_resolution == ResolutionMode.Mode480x720) {
        f_positionScale = 1.2631578f;
      }
      else if ( f_resolution == ResolutionMode.Mode360x540) {
        f_positionScale = 0.94736844f;
      }
      else if ( f_resolution == ResolutionMode.Mode380x570) {
        f_positionScale = 1.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode570x380) {
        f_positionScale = 1.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode375x562) {
        f_positionScale = 0.9868421f;
      }
      else if ( f_resolution == ResolutionMode.Mode640x960) {
        f_positionScale = 1.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode960x640) {
        f_positionScale = 1.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode768x1152) {
        f_positionScale = 1.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode414x736) {
        f_positionScale = 1.0f;
      }
      else {
        f_positionScale = 1.0f;
      }

      dlog("________ scale:" + f_screenScale);
      dlog("________ f_resolution:" + f_resolution);
      dlog("________ f_positionScale:" + f_positionScale);

      // サイズ外描画用スプライト
      for( int i = 0; i < 4; ++i ) {
        if( f_sprites[i] == null ) {
          f_sprites[i] = AddSprite("Sprite", "cover_sprite"+i);
        }
        f_sprites[i].SetImage("plane_sprite");
        f_sprites[i].SetColor(color);
        f_sprites[i].SetVisible(false);
      }

      // 表示領域決定
      float vw = sw*f_screenScale - f_width;
      float vh = sh*f_screenScale - f_height;
      dlog("______---__ f_height:" + f_height + " sh * f_screenScale " + sh * f_screenScale);
      // f_width takes the full screen width in design units, while f_height keeps the design
      // height ch.
      f_width = sw * f_screenScale;
      f_width /= f_positionScale;
      f_height /= f_positionScale;

      dlog("________ vw:" + vw);
      dlog("________ vh:" + vh);
      dlog("________ f_width:" + f_width + " f_originWidth " + f_originWidth);
      dlog("________ f_height:" + f_height + " f_originHeight " + f_originHeight);

      // サイズ外をはみ出し防止処理
      if( Mathf.Abs(vw) > 0.1f ) {
        f_sprites[0].SetPosition(-(f_width/2.0f + Mathf.Abs(vw)/2.0f), f_height/2.0f, -999);
        f_sprites[0].SetScale(vw/2.0f,f_height,1.0f);

        f_sprites[0].SetVisible(true);

        f_sprites[1].SetPosition(f_width/2.0f + Mathf.Abs(vw)/2.0f, f_height/2.0f, -999);
        f_sprites[1].SetScale(vw/2.0f,f_height,1.0f);

        f_sprites[1].SetVisible(true);
      }

      // The top and bottom covers are each half of vh tall; in the 1080x2400 example that is 139.9
      // units each.
      if( Mathf.Abs(vh) > 0.1f ) {
        f_sprites[2].SetPosition(-(f_width/2.0f), f_height/2.0f + Mathf.Abs(vh)/2.0f, -999);
        f_sprites[2].SetScale(f_width,vh/2.0f,1.0f);

        f_sprites[2].SetVisible(true);

        f_sprites[3].SetPosition(-(f_width/2.0f), -(f_height/2.0f + Mathf.Abs(vh)/2.0f), -999);
        f_sprites[3].SetScale(f_width,vh/2.0f,1.0f);

        f_sprites[3].SetVisible(true);
      }
    }

    public void Adjust(Camera camera, ResolutionMode resolution, Color color)
    {
      float sw = Screen.width;
      float sh = Screen.height;
      Adjust(camera, resolution, color, sw, sh);
    }

    /// <summary>
    /// Same sizing as the GameCamera overload, but it only sets the camera and the stored fields.
    /// No cover sprites are made, and vw and vh are computed just for logging.
    /// </summary>
    public void Adjust(Camera camera, ResolutionMode resolution, Color color, float sw, float sh)
    {
      f_resolution = resolution;

      // サイズ決定
      Vector2 pixel = ResolutionToPixel();
      float cw = pixel.x;
      float ch = pixel.y;
      f_originWidth = cw;
      f_originHeight = ch;

      dlog("________ sw:" + sw);
      dlog("________ sh:" + sh);
      dlog("________ cw:" + cw);
      dlog("________ ch:" + ch);

      float p = sh / sw;
      if( p > 1.785f ) {
        p = 1.785f;
      }
      ch = cw * p;

      dlog("__________  ch:" + ch + " p " + p + " cw " + cw);

      // カメラレンジ指定
      Rect rect = new Rect(0,0,cw,ch);
      camera.rect = rect;


      dlog("__________  camera.rect:" + camera.rect);

      // カメラサイズ指定
      float camSize = ch/2.0f;
      if( (sh/ch) > (sw/cw) ) {
        camSize = (sh/sw) * (cw/2);
      }
      camera.orthographicSize = camSize;

      dlog("__________  camera.orthographicSize:" + camera.orthographicSize);

      // スクリーンサイズ決定
      f_width = cw;
      f_height = ch;

      if( camSize != ch/2.0f ) {
        dlog("__________ cw:" + cw);
        dlog("__________ sw:" + sw);
        f_screenScale = cw/sw;
      }
      else {
        dlog("__________ ch:" + ch);
        dlog("__________ sh:" + sh);
        f_screenScale = ch/sh;
      }

      if( f_resolution == ResolutionMode.Mode320x480 ) {
        f_positionScale = 0.84210527f;
      }
      else if ( f_resolution == ResolutionMode.Mode480x720) {
        f_positionScale = 1.2631578f;
      }
      else if ( f_resolution == ResolutionMode.Mode360x540) {
        f_positionScale = 0.94736844f;
      }
      else if ( f_resolution == ResolutionMode.Mode380x570 ||
        f_resolution == ResolutionMode.Mode570x380) {
        f_positionScale = 1.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode375x562) {
        f_positionScale = 0.9868421f;
      }
      else if ( f_resolution == ResolutionMode.Mode640x960) {
        f_positionScale = 1.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode960x640) {
        f_positionScale = 1.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode768x1152) {
        f_positionScale = 1.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode414x736) {
        f_positionScale = 1.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode720x1280) {
        f_positionScale = 1.0f;
      }
      else {
        f_positionScale = 1.0f;
      }

      dlog("________ width:" + f_width);
      dlog("________ height:" + f_height);
      dlog("________ scale:" + f_screenScale);

      // 表示領域決定
      float vw = sw * f_screenScale - f_width;
      float vh = sh * f_screenScale - f_height;
      f_width = sw * f_screenScale;
      f_width /= f_positionScale;
      f_height /= f_positionScale;

      dlog("________ vw:" + vw);
      dlog("________ vh:" + vh);

    }

    /// <summary>
    /// Passes the camera's current orthographic size, so the stored fields can be rebuilt for an
    /// already-adjusted camera without changing it. The origin size is the mode's design size.
    /// </summary>
    public void GetAdjustCameraSetting(Camera camera, ResolutionMode resolution)
    {
      f_resolution = resolution;
      Vector2 pixel = ResolutionToPixel();
      GetAdjustCameraSetting(pixel.x, pixel.y, camera.orthographicSize, resolution);
    }


    /// <summary>
    /// Screen.width and Screen.height are read directly so the result does not depend on the camera
    /// rect. The origin size comes from the passed width and height instead of the mode.
    /// </summary>
    public void GetAdjustCameraSetting(float originalwidth, float originalheight, float orthographicssize, ResolutionMode resolution)
    {
      dlog("! GetAdjustCameraSetting s---");

      // カメラに影響受けずにスクリーン情報取れるようにする
      float sw = Screen.width;
      float sh = Screen.height;

      dlog("__________ sw:" + sw);
      dlog("__________ sw:" + sw);

      f_resolution = resolution;

      // サイズ決定
      Vector2 pixel = ResolutionToPixel();
      float cw = pixel.x;
      // Same capped aspect step as in Adjust, written in one line.
      float ch = cw * System.Math.Min(sh / sw, 1.785f);
      f_originWidth = originalwidth;
      f_originHeight = originalheight;

      // スクリーンサイズ決定
      f_width = cw;
      f_height = ch;
      float os = orthographicssize;

      dlog("__________ os:" + os);

      // os comes from the caller rather than being computed here. Any difference from ch/2, such
      // as after the screen size changed since the camera was set, selects the cw/sw scale.
      if( os != ch/2.0f ) {
        dlog("__________ cw:" + cw);
        dlog("__________ sw:" + sw);
        f_screenScale = cw/sw;
      }
      else {
        dlog("__________ ch:" + ch);
        dlog("__________ sh:" + sh);
        f_screenScale = ch/sh;
      }

      if( f_resolution == ResolutionMode.Mode320x480 ) {
        f_positionScale = 0.84210527f;
      }
      else if ( f_resolution == ResolutionMode.Mode480x720) {
        f_positionScale = 1.2631578f;
      }
      else if ( f_resolution == ResolutionMode.Mode360x540) {
        f_positionScale = 0.94736844f;
      }
      else if ( f_resolution == ResolutionMode.Mode380x570 ||
        f_resolution == ResolutionMode.Mode570x380) {
        f_positionScale = 1.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode375x562) {
        f_positionScale = 0.9868421f;
      }
      else if ( f_resolution == ResolutionMode.Mode640x960) {
        f_positionScale = 1.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode960x640) {
        f_positionScale = 1.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode768x1152) {
        f_positionScale = 1.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode720x1280) {
        f_positionScale = 1.0f;
      }
      else {
        f_positionScale = 1.0f;
      }

      dlog("________ width:" + f_width);
      dlog("________ height:" + f_height);
      dlog("________ scale:" + f_screenScale);

      // 表示領域決定
      float vw = sw * f_screenScale - f_width;
      float vh = sh * f_screenScale - f_height;
      f_width = sw * f_screenScale;
      f_width /= f_positionScale;
      f_height /= f_positionScale;

      dlog("! GetAdjustCameraSetting e---");
    }

    /// <summary>
    /// Maps the stored f_resolution, not an argument, to its design size, so callers set
    /// f_resolution first. Any value without a branch gives 640x960.
    /// </summary>
    public Vector2 ResolutionToPixel()
    {
      float w = 640.0f;
      float h = 960.0f;

      if( f_resolution == ResolutionMode.Mode320x480 ) {
        w = 320.0f;
        h = 480.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode480x720) {
        w = 480.0f;
        h = 720.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode360x540) {
        w = 360.0f;
        h = 540.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode380x570) {
        w = 380.0f;
        h = 570.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode570x380) {
        w = 570.0f;
        h = 380.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode640x960) {
        w = 640.0f;
        h = 960.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode960x640) {
        w = 960.0f;
        h = 640.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode375x562) {
        w = 375.0f;
        h = 562.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode768x1152) {
        w = 768.0f;
        h = 1152.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode414x736) {
        w = 414.0f;
        h = 736.0f;
      }
      else if ( f_resolution == ResolutionMode.Mode720x1280) {
        w = 720.0f;
        h = 1280.0f;
      }

      return new Vector2(w,h);
    }

    /// <summary>
    /// Landscape modes return their portrait string: Mode570x380 gives 380x570 and Mode960x640
    /// gives 640x960. Mode480x720, Mode360x540 and Mode375x562 have no branch and return the
    /// default 640x960.
    /// </summary>
    public string ResolutionToString()
    {
      string ret = "640x960";

      if( f_resolution == ResolutionMode.Mode320x480 ) {
        ret = "320x480";
      }
      else if ( f_resolution == ResolutionMode.Mode380x570 ||
        f_resolution == ResolutionMode.Mode570x380) {
        ret = "380x570";
      }
      else if ( f_resolution == ResolutionMode.Mode640x960) {
        ret = "640x960";
      }
      else if ( f_resolution == ResolutionMode.Mode960x640) {
        ret = "640x960";
      }
      else if ( f_resolution == ResolutionMode.Mode768x1152) {
        ret = "768x1152";
      }
      else if ( f_resolution == ResolutionMode.Mode414x736) {
        ret = "414x736";
      }
      else if ( f_resolution == ResolutionMode.Mode720x1280) {
        ret = "720x1280";
      }
      return ret;
    }

    public ResolutionMode GetResolution()
    {
      return f_resolution;
    }

    public float GetScreenScale()
    {
      return f_screenScale;
    }

    public float GetPositionScale()
    {
      return f_positionScale;
    }

    public float GetWidth()
    {
      return f_width;
    }

    public float GetHeight()
    {
      return f_height;
    }

    public float GetWidthOrigin()
    {
      return f_originWidth;
    }

    public float GetHeightOrigin()
    {
      return f_originHeight;
    }

    /// <summary>
    /// The range getters describe the play area centred on the origin; with f_height 1142.4, top is
    /// 571.2 and bottom is -571.2.
    /// </summary>
    public float GetRangeTop()
    {
      return f_height/2.0f;
    }

    public float GetRangeBottom()
    {
      return -(f_height/2.0f);
    }

    public float GetRangeLeft()
    {
      return -(f_width/2.0f);
    }

    public float GetRangeRight()
    {
      return (f_width/2.0f);
    }

    /// <summary>
    /// The offset getters give half of how far the play area exceeds the design size. In the
    /// 1080x2400 example, top is (1142.4 - 960) / 2 = 91.2. Left and right are 0 whenever the
    /// screen width maps exactly to the design width.
    /// </summary>
    public float GetOffsetRangeTop()
    {
      dlog("GetOffsetRangeTop f_height " + f_height + " f_originHeight " + f_originHeight);
      return ((f_height - f_originHeight)/2.0f);
    }

    public float GetOffsetRangeBottom()
    {
      dlog("GetOffsetRangeBottom f_height " + f_height + " f_originHeight " + f_originHeight);

      return -((f_height - f_originHeight)/2.0f);
    }

    public float GetOffsetRangeLeft()
    {
      return -((f_width - f_originWidth)/2.0f);
    }

    public float GetOffsetRangeRight()
    {
      return ((f_width - f_originWidth)/2.0f);
    }

    /// <summary>
    /// Discards its message, so the dlog calls in this class produce no output.
    /// </summary>
    private void dlog(string msg)
    {
    }
  }
}
