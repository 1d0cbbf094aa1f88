// Stand-in for the ObjectListView library (namespace BrightIdeasSoftware), which no package
// registry here serves. It holds only what ActionsForm and its designer use: a plain ListView
// that shows one row per object, each column's text read from the member named by AspectName.
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class ObjectListView : ListView, ISupportInitialize
    {
        public Color AlternateRowBackColor { get; set; }

        public string EmptyListMsg { get; set; }

        /// <summary>
        /// The row object of the one selected row, else null.
        /// </summary>
        public object SelectedObject
        {
            get
            {
                if (SelectedItems.Count != 1) return null;
                OLVListItem item = SelectedItems[0] as OLVListItem;
                return item == null ? null : item.RowObject;
            }
        }

        public void SetObjects(IEnumerable objects)
        {
            BeginUpdate();
            Items.Clear();
            foreach (object row in objects)
            {
                OLVListItem item = new OLVListItem(row);
                for (int i = 0; i < Columns.Count; i++)
                {
                    OLVColumn column = Columns[i] as OLVColumn;
                    string text = column == null ? "" : GetAspect(row, column.AspectName);
                    if (i == 0) item.Text = text;
                    else item.SubItems.Add(text);
                }
                if (!AlternateRowBackColor.IsEmpty && Items.Count % 2 == 1)
                    item.BackColor = AlternateRowBackColor;
                Items.Add(item);
            }
            EndUpdate();
        }

        private static string GetAspect(object row, string name)
        {
            if (row == null || string.IsNullOrEmpty(name)) return "";
            FieldInfo field = row.GetType().GetField(name);
            if (field != null) return System.Convert.ToString(field.GetValue(row));
            PropertyInfo property = row.GetType().GetProperty(name);
            return property == null ? "" : System.Convert.ToString(property.GetValue(row, null));
        }

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit() { }
    }

    public class OLVColumn : ColumnHeader
    {
        public string AspectName { get; set; }
    }

    public class OLVListItem : ListViewItem
    {
        public OLVListItem(object rowObject)
        {
            RowObject = rowObject;
        }

        public object RowObject { get; private set; }
    }
}
