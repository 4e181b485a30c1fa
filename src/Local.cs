/*
 * One localized text row keyed by Id; Text returns the Kor column.
 */
using UnityEngine;
using CommonFramework;

public class Local
{
    [CSVTableKeyProperty]
    public int Id { get; set; }

    public string Kor { get; set; }

    public string Text { get { return Kor; } }

    public override string ToString()
    {
        return string.Format("[Local: Id={0}, Text={1}]", Id, Text);
    }
}
