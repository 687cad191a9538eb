/*
 * Declares the page's four custom routed commands as shared statics and the seven abstract
 * handlers a host must implement; AvPage binds the four commands and ApplicationCommands
 * Properties, SaveAs and Delete to these handlers.
 */
using System.Windows.Input;

namespace AvalonPage
{
    /// <summary>
    /// The page's commands and their handlers; a host derives from it to act on them.
    /// </summary>
    public abstract class CCmdAction
    {
        /// <summary>
        /// The first argument is the command's display text, the second its name, and CCmdAction is
        /// the owner type; being static, one command object serves every page.
        /// </summary>
        public static readonly RoutedUICommand SwitchThumb = new RoutedUICommand("Switch Thumb", "SwitchThumb", typeof(CCmdAction));
        public static readonly RoutedUICommand AddAudio = new RoutedUICommand("Add Audio", "AddAudio", typeof(CCmdAction));
        public static readonly RoutedUICommand DeleteAudio = new RoutedUICommand("Delete Audio", "DeleteAudio", typeof(CCmdAction));
        public static readonly RoutedUICommand PlayAudio = new RoutedUICommand("Play Audio", "PlayAudio", typeof(CCmdAction));

        public abstract void SwitchThumbExecuted(object sender, ExecutedRoutedEventArgs e);
        public abstract void AddAudioExecuted(object sender, ExecutedRoutedEventArgs e);
        public abstract void DeleteAudioExecuted(object sender, ExecutedRoutedEventArgs e);
        public abstract void PlayAudioExecuted(object sender, ExecutedRoutedEventArgs e);
        public abstract void PropertiesExecuted(object sender, ExecutedRoutedEventArgs e);
        public abstract void SaveAsExecuted(object sender, ExecutedRoutedEventArgs e);
        public abstract void DeleteExecuted(object sender, ExecutedRoutedEventArgs e);
    }
}
