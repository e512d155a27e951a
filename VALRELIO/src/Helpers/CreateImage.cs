using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using log4net;

namespace VALRELIO.Helpers
{
  public static class CreateImage
  {
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Helper class to create an image with text
    /// </summary>
    public static void WriteTextToImage(string inputFile, string outputFile,
      FormattedText formattedText, HorizontalAlignment hAlign, VerticalAlignment vAlign = VerticalAlignment.Center)
    {
      // The path is turned into a Uri, so it must be absolute; a relative path throws
      // UriFormatException.
      WriteTextToImage(new Uri(inputFile), outputFile, formattedText, hAlign, vAlign);
    }

    public static void WriteTextToImage(Uri inputUri, string outputFile,
      FormattedText formattedText, HorizontalAlignment hAlign, VerticalAlignment vAlign = VerticalAlignment.Center)
    {
      Log.Debug("START");

      // Create image from the background
      BitmapImage img = new BitmapImage(inputUri);

      // Create drawingContext where text will be rendered on top of image
      DrawingVisual drawingVisual = new DrawingVisual();

      // Layout uses the image's device-independent size, while the bitmap below uses its pixel
      // size and DPI, so the saved file keeps the input's pixel dimensions.
      Rect imgBounds = new Rect(0, 0, img.Width, img.Height);
      Point formattedTextLocation = imgBounds.Location;
      // Limiting the text to the image width makes long text wrap onto more lines instead of
      // running off the edge.
      formattedText.MaxTextWidth = imgBounds.Width;

      // Trick to get around text wrapping issue in svg files 
      if (formattedText.Width > imgBounds.Width)
      {
        // Only execute this code if the text is too wide for the svg - this
        // should be fixed in WPF 4.0 but, as that's not out yet, we must use
        // this solution. See here: http://stackoverflow.com/questions/3326270/wpf-c-formattedtext-wrapping-issue
        // and here: http://stackoverflow.com/questions/4869651/wpf-drawingcontext-drawtext-incorrectly-centered-when-argument-p-is-large
        formattedText.MaxTextWidth = imgBounds.Width - 10; // wrap early
      }

      switch (hAlign)
      {
        case HorizontalAlignment.Center:
          if (formattedText.MaxTextWidth != 0)
          {
            formattedText.TextAlignment = TextAlignment.Center;
          }

          // With TextAlignment.Center the text is already centered inside the MaxTextWidth box
          // starting at X 0, so an extra offset would shift it twice.
          if (formattedText.TextAlignment != TextAlignment.Center)
          {
            formattedTextLocation.X += (imgBounds.Width - formattedText.Width) / 2;
          }
          break;
        case HorizontalAlignment.Right:
          if (formattedText.MaxTextWidth != 0)
          {
            formattedText.TextAlignment = TextAlignment.Right;
          }

          // As with Center, right-aligned text already ends at the right edge of the box.
          if (formattedText.TextAlignment != TextAlignment.Right)
          {
            formattedTextLocation.X += imgBounds.Width - formattedText.Width;
          }
          break;
      }

      switch (vAlign)
      {
        case VerticalAlignment.Center:
          // Example: an image 600 high with text 100 high gives Y = 250. Top and Stretch leave Y
          // at 0.
          formattedTextLocation.Y += (imgBounds.Height - formattedText.Height) / 2;
          break;
        case VerticalAlignment.Bottom:
          formattedTextLocation.Y += imgBounds.Height - formattedText.Height;
          break;
      }

      // Draw the text to the image
      using (DrawingContext dc = drawingVisual.RenderOpen())
      {
        // Add image to the "drawing" of text
        dc.DrawImage(img, new Rect(0, 0, img.Width, img.Height));

        // Add text to the "drawing" that now has the image on it
        dc.DrawText(formattedText, formattedTextLocation);
      }

      // Create RenderTargetBitmap and save to disk
      var rtb = new RenderTargetBitmap(
        img.PixelWidth, img.PixelHeight,
        img.DpiX,
        img.DpiY,
        PixelFormats.Default);
      rtb.Render(drawingVisual);

      BitmapEncoder enc = null;
      // The match is exact and case-sensitive; any other extension, such as ".jpeg" or ".PNG",
      // writes nothing and raises no error.
      switch (Path.GetExtension(outputFile))
      {
        case ".png":
          enc = new PngBitmapEncoder();
          break;
        case ".jpg":
          enc = new JpegBitmapEncoder();
          break;
      }

      if (enc != null)
      {
        enc.Frames.Add(BitmapFrame.Create(rtb));

        // Save rendered image
        try
        {
          Directory.CreateDirectory(Path.GetDirectoryName(outputFile));
          using (FileStream fs = new FileStream(outputFile, FileMode.Create))
          {
            enc.Save(fs);
          }
        }
        catch (IOException ex)
        {
          Log.Error("IO Exception: ", ex);
          // If a file is already at the path, the error is only logged and shown, and the method
          // returns; otherwise the caller gets the exception. Only IOException is handled here.
          if (File.Exists(outputFile))
          {
            MessageBox.Show("IO Exception: " + ex.Message + "\r\n" + ex.InnerException);
          }
          else
          {
            throw;
          }
        }
      }
      Log.Debug("END");
    }

    public static FormattedText PrepareTextForImage(string text, double fontSizePx,
      Brush brush, string lang)
    {
      Log.Debug("START");

      // Create text "drawing" that is formatted how we want it and will be rendered on
      // top of image
      var culture = System.Globalization.CultureInfo.InvariantCulture;
      // The language's culture replaces the invariant one and drives text shaping, while flow
      // stays left to right.
      culture = Contracts.Helpers.ParseLanguageFile.GetCulture(lang);

      FlowDirection flowDirection = FlowDirection.LeftToRight;

      // Improve conversion because using MeasureString in GDI+ yields different results...
      // Source: http://stackoverflow.com/questions/4879047/using-graphics-measurestring-are-correct-but-drawstring-are-too-small
      double fontSizePt = 1.3333333730697632 * fontSizePx;

      FormattedText formattedText = new FormattedText(text, culture, flowDirection,
        new Typeface(new FontFamily("Arial Bold"), FontStyles.Normal, FontWeights.Bold,
          FontStretches.Normal),
        fontSizePt, brush);

      Log.Debug("END");
      return formattedText;
    }
  }
}
