/*
 * Extends the settings class so that every instance, the shared Default included, hooks its own
 * change and save events; before a save, this instance's window and splitter values are copied
 * onto Default.
 */
namespace PicFind.Properties
{
    internal sealed partial class Settings
    {
        public Settings()
        {
            this.SettingChanging += new global::System.Configuration.SettingChangingEventHandler(this.SettingChangingEventHandler);
            this.SettingsSaving += new global::System.Configuration.SettingsSavingEventHandler(this.SettingsSavingEventHandler);
        }

        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e)
        {
        }

        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e)
        {
            // When the saving instance is Default itself, each of these assignments writes a value
            // back onto itself.
            Default.MainWindowLocation = MainWindowLocation;
            Default.MainWindowSize = MainWindowSize;
            Default.MainWindowMaximized = MainWindowMaximized;
            Default.MainWindowState = MainWindowState;
            Default.SplitterDistance = SplitterDistance;
        }
    }
}
