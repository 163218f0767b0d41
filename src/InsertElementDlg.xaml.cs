/*
 * Backs a modal dialog that inserts a tag for one element type. The type given to the constructor
 * fixes the title text and whether the field-value panel is shown. The results are exposed as
 * pass-through properties that read the members insertElementTagType, insertElementFieldValue and
 * insertElementTitleType, so a caller can get every choice from the dialog object alone. The
 * title-size panel has its own flag, and its setter raises change events for both the flag and the
 * string derived from it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace GLview3DPluginAddins
{
    /// <summary>
    /// Interaction logic for InsertElementDlg.xaml
    /// </summary>
    public partial class InsertElementDlg : Window, INotifyPropertyChanged
    {
        private elementTypeEnum m_elementType;
        private bool m_titleTypeVisible = false;

        public InsertElementDlg(elementTypeEnum elementType)
        {
            // Stored before InitializeComponent, so any binding evaluated while the XAML loads
            // already sees the element type.
            m_elementType = elementType;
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

        public static String elementTypeToString(elementTypeEnum elementType)
        {
            switch (elementType)
            {
                case elementTypeEnum.title:
                    return "TITLE";
                case elementTypeEnum.description:
                    return "DESCRIPTION";
                case elementTypeEnum.fieldValue:
                    return "FIELD VALUE";
                case elementTypeEnum.picture:
                    return "PICTURE";
                case elementTypeEnum.table:
                    return "TABLE";
                case elementTypeEnum.chart:
                    return "CHART";
                case elementTypeEnum.plugin:
                    return "3D PLUGIN";
            }
            // A value outside the listed cases, such as an integer cast to elementTypeEnum, falls
            // through to this fallback.
            return "<unknown>";
        }

        public String dialogTitle 
        { 
            // For elementTypeEnum.table this yields "Insert TABLE tag".
            get => (elementTypeToString(m_elementType).Length > 0) ? "Insert " + elementTypeToString(m_elementType) + " tag" : "Insert tag";
        }

        public bool genericElement
        {
            get => insertElementTagType.genericElement;
        }

        public bool refSituation
        {
            get => insertElementTagType.refSituation;
        }

        public int situationNumber
        {
            get => insertElementTagType.situationNumber;
        }

        public String selectedFieldValue
        {
            get => insertElementFieldValue.selectedFieldValue;
        }
        public InsertElementTitleType.titleTagSizeEnum titleTagSize
        {
            get => insertElementTitleType.titleTagSize;
        }

        public String fieldValueVisibility 
        {
            // Only the field-value type shows that panel, and the result is a Visibility member
            // name given as a string.
            get => (m_elementType == elementTypeEnum.fieldValue) ? "Visible" : "Collapsed";
        }

        public bool titleTypeVisible
        {
            get => m_titleTypeVisible;
            set
            {
                if(m_titleTypeVisible != value)
                {
                    m_titleTypeVisible = value;
                    OnPropertyChanged("titleTypeVisible");
                    // titleTypeVisibility is derived from the flag, so it is announced too;
                    // otherwise bindings to it would keep the old value.
                    OnPropertyChanged("titleTypeVisibility");
                }
            }
        }

        public String titleTypeVisibility
        {
            get => (m_titleTypeVisible == false) ? "Collapsed" : "Visible";
        }


        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return true.
            DialogResult = true;
        }
    }
}
