using LannoTix.Converters;
using LannoTix.Models.Db;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.Notes
{
    /// <summary>
    /// A note in an agenda day's header: its title and message on the note's colour, cut after the
    /// number of lines the header can give it.
    /// </summary>
    public class NoteHeaderSummaryView : Label
    {
        public void SetNote(Note note, int maxLines)
        {
            Text = string.IsNullOrEmpty(note.Title) ? note.Message : note.Title + " : " + note.Message;
            MaxLines = maxLines;
            LineBreakMode = LineBreakMode.TailTruncation;
            FontSize = 12;
            BackgroundColor = (Color)new SlotColorBackgroundConverter().Convert(note.Color, typeof(Color), null, null);
        }
    }
}
