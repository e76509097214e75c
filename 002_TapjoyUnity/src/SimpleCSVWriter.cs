// Text writer the tables' SaveCSV methods write their CSV files with.
using System.IO;
using System.Text;

public class SimpleCSVWriter
{
    StreamWriter m_Writer;

    /// <summary>Opens path for writing; append false overwrites an existing file.</summary>
    public SimpleCSVWriter(string path, bool append, Encoding encoding)
    {
        m_Writer = new StreamWriter(path, append, encoding ?? Encoding.UTF8);
    }

    /// <summary>Writes the value's text (numbers in the current culture, as the tables read them).</summary>
    public void Write(object value)
    {
        m_Writer.Write(value);
    }

    public void Close()
    {
        if (m_Writer != null)
        {
            m_Writer.Close();
            m_Writer = null;
        }
    }
}
