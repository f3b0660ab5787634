using System.Windows.Forms;
using App.KeyResolution;

namespace Views;

/// <summary>A panel that shows a draw; each panel overrides what it shows.</summary>
internal class ViewBase : UserControl
{
    public virtual void UpdateCaptions(StatusMessage m)
    {
    }

    public virtual void UpdateImages(StatusMessage m)
    {
    }
}
