/*
 * Exposes a title-or-subtitle size choice as one enum value plus two boolean views of it. Changing
 * titleTagSize raises events for both boolean names but not for titleTagSize itself. This keeps
 * bindings on the booleans in step, whichever property the value was set through.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;


namespace GLview3DPluginAddins
{
    /// <summary>
    /// Interaction logic for InsertElementTitleType.xaml
    /// </summary>
    public partial class InsertElementTitleType : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as titleSize, which is the first member of the enum and so its default value.
        /// </summary>
        private titleTagSizeEnum m_titleTagSize;
        public enum titleTagSizeEnum
        {
            titleSize,
            subtitleSize
        }

        public InsertElementTitleType()
        {
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public titleTagSizeEnum titleTagSize
        {
            get => m_titleTagSize;
            set
            {
                // Writing the size that is already stored raises no events.
                if(m_titleTagSize != value)
                {
                    m_titleTagSize = value;
                    OnPropertyChanged("isTitleSize");
                    OnPropertyChanged("isSubtitleSize");
                }
            }
        }

        /// <summary>
        /// Each setter selects its own size when the binding writes true; the false written when the
        /// other button of the group is checked is ignored.
        /// </summary>
        public bool isTitleSize
        {
            get => (m_titleTagSize == titleTagSizeEnum.titleSize);
            set { if (value) titleTagSize = titleTagSizeEnum.titleSize; }
        }

        public bool isSubtitleSize
        {
            get => (m_titleTagSize == titleTagSizeEnum.subtitleSize);
            set { if (value) titleTagSize = titleTagSizeEnum.subtitleSize; }
        }
    }
}
