/*
 * Records streamed data to a text file chosen by the user. DirectoryCommand picks the folder
 * through a folder dialog. SaveCommand, enabled only for a non-blank FileName, toggles recording:
 * starting opens a StreamWriter and writes a JSON snapshot of vm.Comms.DeviceSettings beside it,
 * and stopping closes the writer. Between those, callers push rows through the Write overloads
 * into the open writer, while IsSaving tracks the state for bound views.
 */
namespace DorlaRa
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.ComponentModel;
    using Microsoft.Practices.Prism.Commands;
    using Newtonsoft.Json;

    public class SaveFile : INotifyPropertyChanged
    {
        private string m_FileName;
        private string m_Directory;
        private bool m_IsSaving;
        private StreamWriter fStream;

        /// <summary>
        /// Setting FileName re-evaluates SaveCommand's can-execute check, which needs a non-blank
        /// name; SaveCommand must already exist, which the constructor ensures before outside code
        /// can set this.
        /// </summary>
        public string FileName
        {
            get
            {
                return m_FileName;
            }
            set
            {
                m_FileName = value;
                SaveCommand.RaiseCanExecuteChanged();
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("FileName"));
                }
            }
        }

        public string Directory
        {
            get
            {
                return m_Directory;
            }
            set
            {
                m_Directory = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Directory"));
                }
            }
        }

        public bool IsSaving
        {
            get
            {
                return m_IsSaving;
            }
            set
            {
                m_IsSaving = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsSaving"));
                }
            }
        }

        public DelegateCommand DirectoryCommand { get; set; }
        public DelegateCommand SaveCommand { get; set; }

        public SaveFile(ViewModel vm)
        {
            this.vm = vm;

            DirectoryCommand = new DelegateCommand(
                () => OnDirectory());
            SaveCommand = new DelegateCommand(
                () => OnSave(),
                () => (!string.IsNullOrWhiteSpace(FileName)));
        }

        private void OnDirectory()
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.SelectedPath = Directory;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Directory = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Starting opens Directory/FileName, overwriting any existing file, then writes the
        /// settings JSON beside it: FileName run1.csv gives run1_DeviceSettings.json. IsSaving
        /// turns true only after both succeed; any exception, such as a null Directory passed to
        /// Path.Combine, closes the writer and shows the message instead.
        /// </summary>
        private void OnSave()
        {
            if (IsSaving)
            {
                fStream.Close();               
                IsSaving = false;
            }
            else
            {
                try
                {
                    fStream = new StreamWriter(Path.Combine(Directory, FileName));
                    var fileDescription = Path.GetFileNameWithoutExtension(FileName);

                    // Write out device settings to json file
                    string json = JsonConvert.SerializeObject(vm.Comms.DeviceSettings, Newtonsoft.Json.Formatting.Indented);
                    File.WriteAllText(Path.Combine(Directory, fileDescription + "_DeviceSettings.json"), json);

                    IsSaving = true;
                }
                catch (System.Exception e)
                {
                    fStream?.Close();
                    System.Windows.MessageBox.Show(e.Message);
                }
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public ViewModel vm { get; set; }

        /// <summary>
        /// Must follow a started save, since fStream is null before the first one; after a stop the
        /// closed writer throws ObjectDisposedException, which is swallowed, so the row is dropped.
        /// </summary>
        public void Write(List<double> data)
        {
            try
            {
                fStream.Write(Format(data));
            }
            catch (System.ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Works like the list overload, but writes the text with WriteLine, ending in
        /// Environment.NewLine rather than the \n that Format appends.
        /// </summary>
        public void Write(string data)
        {
            try
            {
                fStream.WriteLine(data);
            }
            catch (System.ObjectDisposedException)
            {
            }
            catch (System.IndexOutOfRangeException)
            {
            }
        }

        /// <summary>
        /// Joins values with ToString in the current culture, each followed by a space, and ends
        /// with \n: {1.5, -2} gives "1.5 -2 " plus the newline.
        /// </summary>
        private string Format(List<double> data)
        {
            StringBuilder sb = new StringBuilder();

            foreach (double d in data)
            {
                sb.Append(d.ToString()).Append(" ");

            }
            sb.Append("\n");

            return sb.ToString();
        }
    }
}
