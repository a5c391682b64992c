/*
 * Holds an enabled flag, a DataType value and a description, and raises PropertyChanged with the
 * property's name after each of the three setters stores its value.
 */
using TALVEVEX;
using System.ComponentModel;

namespace ProductionOptionsLib {
    public class DataTypeLine : INotifyPropertyChanged {
        private bool m_IsEnabled;
        public bool IsEnabled {
            get { return m_IsEnabled; }
            set {
                m_IsEnabled = value;
                // The event fires on every assignment, even when the new value equals the old one,
                // and is skipped when nobody has subscribed.
                if (this.PropertyChanged != null) {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("IsEnabled"));
                }
            }
        }

        private DataType m_DataType;
        public DataType DataType {
            get { return m_DataType; }
            set {
                m_DataType = value;
                if (this.PropertyChanged != null) {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("DataType"));
                }
            }
        }

        private string m_Desc;
        public string Desc {
            get { return m_Desc; }
            set {
                m_Desc = value;
                if (this.PropertyChanged != null) {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Desc"));
                }
            }
        }

        /// <summary>
        /// Handlers run after the field is updated, so they read the new value through the getter.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
