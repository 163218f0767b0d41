/*
 * Lets the user pick a field value from an XML resource found under the key
 * FieldValuesDataProvider. One index selects a category, a second selects a value within it, and a
 * number fills a '#' placeholder in that value's Name. Each derived property builds an XPath from
 * the current indexes and queries the provider's document on every read. Nothing is cached, so
 * bindings refresh only through the PropertyChanged names that the setters raise. The three
 * backing fields are static, so every instance shares the selections, and they carry over to the
 * next instance created.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml;

namespace GLview3DPluginAddins
{
    /// <summary>
    /// Interaction logic for InsertElementFieldValue.xaml
    /// </summary>
    public partial class InsertElementFieldValue : UserControl, INotifyPropertyChanged
    {
        public InsertElementFieldValue()
        {
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void SetProperty<T>(ref T newValue, ref T currentValue, bool notify, string propertyName,
            params string[] additionalProperties)
        {
            // A change is counted only when notify is set and the values differ by Equals, with
            // null handled on either side. For example, writing 3 over 3 stores the value again
            // but raises nothing.
            bool changed = notify && (newValue != null && !newValue.Equals(currentValue) || newValue == null && currentValue != null);
            currentValue = newValue;
            if (changed)
            {
                OnPropertyChanged(propertyName);
                if (additionalProperties != null)
                {
                    foreach (string additional in additionalProperties)
                        OnPropertyChanged(additional);
                }
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private static int m_selectedFieldValueCategoryIndex = 0;
        public int selectedFieldValueCategoryIndex
        {
            get => m_selectedFieldValueCategoryIndex;
            set { 
                // The comparison is made before SetProperty overwrites the field, so the reset
                // below still knows whether the category moved.
                bool indexChanged = m_selectedFieldValueCategoryIndex != value;
                SetProperty(ref value, ref m_selectedFieldValueCategoryIndex, true, "selectedFieldValueCategoryIndex",
                    "fieldValueComboBoxXML", "fieldValueNumberVisibility");
                if(indexChanged)
                {
                    // A new category has its own value list, so the old position may not exist
                    // there. The field is written directly, so both dependent names are raised
                    // here.
                    m_selectedFieldValueIndex = 0;
                    OnPropertyChanged("selectedFieldValueIndex");
                    OnPropertyChanged("selectedFieldValue");
                }
            }
        }

        private static int m_selectedFieldValueIndex = 0;
        public int selectedFieldValueIndex
        {
            get => m_selectedFieldValueIndex;
            set { 
                SetProperty(ref value, ref m_selectedFieldValueIndex, true, "selectedFieldValueIndex", "selectedFieldValue");
            }
        }

        public String selectedFieldValue
        {
            get {
                XmlDataProvider provider = TryFindResource("FieldValuesDataProvider") as XmlDataProvider;
                if (provider != null)
                {
                    XmlDocument doc = provider.Document;
                    // XPath positions start at 1: category index 2 and value index 0 give
                    // "/Ixrivex/FieldValueCategory[3]/FieldValue[1]".
                    String path = "/Ixrivex/FieldValueCategory[" + (m_selectedFieldValueCategoryIndex + 1).ToString() + "]/FieldValue[" + (m_selectedFieldValueIndex + 1).ToString() + "]";
                    XmlNode node = doc?.SelectSingleNode(path);
                    if (node != null)
                    {
                        // Attributes are scanned by name, and the first one called Name supplies
                        // the result.
                        foreach (XmlAttribute attr in node.Attributes)
                        {
                            if (attr.Name == "Name")
                            {
                                String name = attr.Value;
                                int pos = name.IndexOf('#');
                                // The first '#' is replaced by fieldValueNumber and "$" is put in
                                // front: Name "A#B" with number 2 gives "$A2B". A Name without '#'
                                // gives "$" followed by the whole name.
                                return (pos == -1) ? "$" + name : "$" + name.Substring(0, pos) + fieldValueNumber + name.Substring(pos + 1);
                            }
                        }
                    }
                }
                // Empty when the resource is not found, its document is not loaded, no node is at the
                // indexes (a combo box reports -1) or the node has no Name attribute.
                return "";
            }
        }

        private static int m_fieldValueNumber = 1;
        public int fieldValueNumber
        {
            get => m_fieldValueNumber;
            set
            {
                // The number is part of the text of selectedFieldValue, so that name is raised
                // with it.
                SetProperty(ref value, ref m_fieldValueNumber, true, "fieldValueNumber", "selectedFieldValue");
            }
        }

        public String fieldValueNumberVisibility
        {
            get 
            { 
                XmlDataProvider provider = TryFindResource("FieldValuesDataProvider") as XmlDataProvider;
                if (provider != null)
                {
                    String path = "/Ixrivex/FieldValueCategory[" + (m_selectedFieldValueCategoryIndex + 1).ToString() + "]";
                    XmlNode node = provider.Document?.SelectSingleNode(path);
                    if (node != null)
                    {
                        foreach (XmlAttribute attr in node.Attributes)
                        {
                            // Matching is exact and case-sensitive: only a Number attribute equal
                            // to "true" shows the number input.
                            if (attr.Name == "Number" && attr.Value == "true")
                            {
                                return "Visible";
                            }
                        }
                    }
                }
                // This is also the result when the resource, its document or the category node is
                // missing.
                return "Collapsed";
            }
            
        }

        public XmlNodeList fieldValueComboBoxXML
        {
            get
            {
                XmlDataProvider provider = TryFindResource("FieldValuesDataProvider") as XmlDataProvider;
                if (provider != null)
                {
                    XmlDocument doc = provider.Document;
                    // The XPath selects the Name attribute nodes themselves, one for each
                    // FieldValue in the category that has one, in document order.
                    String path = "/Ixrivex/FieldValueCategory[" + (m_selectedFieldValueCategoryIndex + 1).ToString() + "]/FieldValue/@Name";
                    return doc?.SelectNodes(path);
                }
                // Null when the resource is missing; the doc?. call also gives null when the
                // provider has no document loaded yet.
                return null;
            }
        }
    }
}
