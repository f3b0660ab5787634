/*
 * Checks how two panels show a QuoteEntry: StatusBarPanel writes the first eight numbers into its
 * PictureEdit captions, and ImageIndicatorPanel sets each PictureEdit's image from the entry's
 * numbers.
 */
using System.Linq;
using Services;
using DevExpress.XtraEditors;
using GwinProviders;
using Xunit;

public class PanelTests
{
    [Fact]
    public void StatusBarPanel_puts_the_first_eight_numbers_on_its_captions_left_to_right()
    {
        var panel = new StatusBarPanel();

        panel.UpdateCaptions(new QuoteEntry(null) { Number1 = 1, Number2 = 2, Number3 = 3, Number4 = 4, Number5 = 5, Number6 = 6, Number7 = 7, Number8 = 8, Number9 = 9, Number10 = 10 });

        // Sorting by Left checks the on-screen order rather than the order of Controls; Number9
        // and Number10 must not appear.
        var captions = panel.Controls.OfType<PictureEdit>().OrderBy(p => p.Left).Select(p => p.Properties.Caption.Text);
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7", "8" }, captions);
    }

    [Fact]
    public void ImageIndicatorPanel_shows_the_picture_of_1_to_6_and_the_default_for_anything_else()
    {
        var panel = new ImageIndicatorPanel();
        // Indexed by number: 0 and 7 expect the same default image, 1 to 6 each their own.
        var expected = new[] { ImageResources.Bm(), ImageResources.x(), ImageResources.Y(), ImageResources.y(), ImageResources.Z(), ImageResources.z(), ImageResources.aA(), ImageResources.Bm() };

        for (var number = 0; number <= 7; number++)
        {
            // The first three numbers get the same value, so every picture should show the same
            // image.
            panel.UpdateImages(new QuoteEntry(null) { Number1 = number, Number2 = number, Number3 = number });

            Assert.All(panel.Controls.OfType<PictureEdit>(), p => Assert.Same(expected[number], p.Image));
        }
    }
}
