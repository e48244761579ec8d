/*
 * Gives the toolbar images as Bitmaps read from resources embedded in the assembly under the name
 * GSOfficeWawi.Resources.<name>.png.
 */
using System.Drawing;

namespace GSOfficeWawi
{
  /// <summary>
  /// The toolbar images, embedded from Resources\*.png (blank placeholders).
  /// </summary>
  public static class Resource
  {
    private static Bitmap Load(string name)
    {
      // Every property read builds a new Bitmap from the stream, so each caller gets its own
      // image. A missing resource gives a null stream from GetManifestResourceStream, and the
      // Bitmap constructor then throws.
      return new Bitmap(typeof(Resource).Assembly.GetManifestResourceStream("GSOfficeWawi.Resources." + name + ".png"));
    }

    public static Bitmap data_mini_play { get { return Load("data_mini_play"); } }
    public static Bitmap data_copy_mini_play { get { return Load("data_copy_mini_play"); } }
    public static Bitmap briefcase2_document_mini { get { return Load("briefcase2_document_mini"); } }
    public static Bitmap keys_mini { get { return Load("keys_mini"); } }
    public static Bitmap information_mini { get { return Load("information_mini"); } }
    public static Bitmap about_mini { get { return Load("about_mini"); } }
    public static Bitmap data_play { get { return Load("data_play"); } }
    public static Bitmap data_copy_play { get { return Load("data_copy_play"); } }
    public static Bitmap briefcase2_document { get { return Load("briefcase2_document"); } }
    public static Bitmap keys { get { return Load("keys"); } }
  }
}
