/*
 * Builds a WPF page that keeps an in-memory annotation store and routes seven commands, four
 * custom and three standard ApplicationCommands, to the handlers of the CCmdAction it is given, so
 * a host supplies the behaviour by deriving from CCmdAction.
 */
using System.IO;
using System.Windows.Annotations.Storage;
using System.Windows.Controls;
using System.Windows.Input;

namespace AvalonPage
{
    /// <summary>
    /// The annotation page: it holds the annotation store and hands its commands to the
    /// CCmdAction it is given.
    /// </summary>
    public class AvPage : Page
    {
        public AnnotationStore AnnotStore { get; private set; }

        public AvPage(CCmdAction cmdActionV)
        {
            // The store sits on a MemoryStream, so nothing this code writes to it reaches a file.
            AnnotStore = new XmlStreamStore(new MemoryStream());
            // No CanExecute handlers are bound, so WPF treats each command as enabled inside the
            // page.
            CommandBindings.Add(new CommandBinding(CCmdAction.SwitchThumb, cmdActionV.SwitchThumbExecuted));
            CommandBindings.Add(new CommandBinding(CCmdAction.AddAudio, cmdActionV.AddAudioExecuted));
            CommandBindings.Add(new CommandBinding(CCmdAction.DeleteAudio, cmdActionV.DeleteAudioExecuted));
            CommandBindings.Add(new CommandBinding(CCmdAction.PlayAudio, cmdActionV.PlayAudioExecuted));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Properties, cmdActionV.PropertiesExecuted));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.SaveAs, cmdActionV.SaveAsExecuted));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, cmdActionV.DeleteExecuted));
        }
    }
}
