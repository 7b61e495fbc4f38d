// The data types of the Essbase query service that its client (QueryServiceClient) and the web
// proxies (Data/Web) name; written from those callers, members they read or set only.
namespace Essbase.EssbaseQueryService
{
/// <summary>
/// XmlSerializer writes and reads each member of these enums by its exact name, so renaming or
/// recasing a member changes the text exchanged with the service; the numeric values play no part.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
public enum UriType
{
    server,
    application,
    cube,
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
public enum indentStyleType
{
    none,
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
public enum drillLevelType
{
}

/// <summary>
/// QueryOption and QueryType sit in the etypes namespace, while UriType and the enums above sit in
/// types; each type must keep its namespace for the serializer to match the service's elements.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/etypes")]
public enum QueryOption
{
    QUERY_OPTION_MEMBERSANDALIASES,
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/etypes")]
public enum QueryType
{
    QUERY_TYPE_CHILDREN,
    QUERY_TYPE_DESCENDANTS,
}

/// <summary>
/// Assigning the public fields never raises PropertyChanged; only a derived type calling
/// RaisePropertyChanged notifies listeners, and with no subscriber the null-conditional call does
/// nothing.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/etypes")]
public class queryBaseOptions : System.ComponentModel.INotifyPropertyChanged
{
    /// <summary>
    /// Order fixes the element sequence, so memberName is written before memberCount; under
    /// XmlSerializer, once one member carries Order, every serialized member of the class must
    /// carry it too.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
    public string memberName;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
    public int memberCount;

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    protected void RaisePropertyChanged(string propertyName) =>
        this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/etypes")]
public class EssbaseMember
{
    /// <summary>
    /// Every field here is a string, the numeric-looking childCount, generation and memberNumber
    /// included, so their text arrives unconverted and a caller that needs a number must parse it.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string alias;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string childCount;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string dimensionName;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string displayName;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string generation;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string memberNumber;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string name;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string uniqueName;
}

/// <summary>
/// A query's answer in the format its options asked for: an MDDataSet's cells or a grid's rows.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
public class Result
{
    /// <summary>
    /// Unqualified form means these child elements carry no namespace prefix; an element absent
    /// from the response leaves its field null.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public MDDataSet MDDataSet;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public Grid Grid;
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
public class MDDataSet
{
    /// <summary>
    /// The cells arrive wrapped: one CellData element holds a Cell element per entry, and each Cell
    /// is read into an MDDataSetCell; with no CellData element the array stays null.
    /// </summary>
    [System.Xml.Serialization.XmlArrayAttribute("CellData", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [System.Xml.Serialization.XmlArrayItemAttribute("Cell", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public MDDataSetCell[] Data;
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
public class MDDataSetCell
{
    /// <summary>Typed by the server (xsi:type), so a number arrives as a number.</summary>
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public object Value;
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
public class Grid
{
    /// <summary>
    /// Unlike MDDataSet's cells, rows are not wrapped: each row element directly under Grid becomes
    /// one entry of the array.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("row", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public GridRow[] row;
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
public class GridRow
{
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public GridData data;
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
public class GridData
{
    /// <summary>
    /// The data element's text content becomes this string as it stands; the serializer does no
    /// conversion.
    /// </summary>
    [System.Xml.Serialization.XmlTextAttribute()]
    public string Value;
}
}
