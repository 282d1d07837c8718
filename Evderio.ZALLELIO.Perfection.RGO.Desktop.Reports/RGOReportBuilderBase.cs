/*
 * Shared helpers for report builders that work with Word documents through the Open XML SDK. The
 * class holds the template stream and default paragraph and run formatting for subclasses. It also
 * offers ways to open a template read-only, copy a source document's parts into a new report, and
 * replace placeholder text inside an element's raw XML. Other helpers read a table's description
 * and copy the main layout settings of a section.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports
{
    public class RGOReportBuilderBase
    {
        protected Stream mTemplateStream;
        /// <summary>
        /// Scientific notation with two decimals, for example 12345 becomes "1.23e+04".
        /// </summary>
        protected const string cLargeFloatAprovedFormat = "0.00e+00";
        protected ParagraphProperties mDefaultParagraphProperties { get; set; }
        protected RunProperties mDefaultRunProperties { get; set; }

        protected void InitPropsArial12()
        {
            mDefaultParagraphProperties = new ParagraphProperties() { Justification = new Justification() { Val = JustificationValues.Center } };
            // Word sizes are in half-points, so the value "24" gives 12-point text, in Arial for
            // every script.
            mDefaultRunProperties = new RunProperties(new FontSize() { Val = "24" })
            {
                RunFonts = new RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" },
                FontSizeComplexScript = new FontSizeComplexScript() { Val = "24" }
            };
        }

        protected static string EscapeXml(string rawString)
        {
            if (rawString == null)
            {
                return "";
            }
            // The ampersand is replaced first, so the ampersands inside the later entities are not
            // escaped a second time. For example, "a<b" becomes "a&lt;b".
            return rawString.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
        }

        protected WordprocessingDocument GetTemplate(string path)
        {
            // FileShare.ReadWrite lets the template open even while another process has it open.
            // The stream is kept in the field and is not closed here.
            mTemplateStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            return WordprocessingDocument.Open(mTemplateStream, false);
        }

        /// <summary>
        /// Searches only the first child of the table and returns the first attribute of its
        /// TableDescription, or null when there is none.
        /// </summary>
        protected static string GetTableDescription(OpenXmlElement table)
        {
            foreach (var tableElement in table.FirstChild)
            {
                if (tableElement is TableDescription)
                {
                    foreach (var attribute in tableElement.GetAttributes())
                    {
                        return attribute.Value;
                    }
                }
            }
            return null;
        }

        public static void CopyStructureFromSource(WordprocessingDocument report, WordprocessingDocument sourceDoc)
        {
            foreach (IdPartPair part in sourceDoc.Parts)
                report.AddPart(part.OpenXmlPart, part.RelationshipId);
            // After every part of the source is added under its own relationship id, the report
            // keeps the source's styles and other parts but starts with an empty body.
            report.MainDocumentPart.Document.Body.RemoveAllChildren();
        }

        /// <summary>
        /// Replacement works on the element's serialized XML, so a key matches only where it
        /// appears as one unbroken string there. Values are escaped so the result still parses when
        /// it is assigned back.
        /// </summary>
        protected static void ChangeInnerTags(Dictionary<string, string> changeDict, OpenXmlElement element)
        {
            var innerText = element.InnerXml;
            foreach (var change in changeDict)
            {
                innerText = innerText.Replace(change.Key, EscapeXml(change.Value));
            }
            element.InnerXml = innerText;
        }

        /// <summary>
        /// Copies deep clones of the first footer reference, page size, margins, columns and
        /// document grid, appended in the order the section-properties schema lists them.
        /// </summary>
        protected void CloneSectionProperties(OpenXmlElement element, SectionProperties newSectionProps)
        {
            newSectionProps.Append(new[] { element.Elements<FooterReference>()?.FirstOrDefault()?.CloneNode(true) });
            newSectionProps.Append(new[] { element.Elements<PageSize>()?.FirstOrDefault()?.CloneNode(true) });
            newSectionProps.Append(new[] { element.Elements<PageMargin>()?.FirstOrDefault()?.CloneNode(true) });
            newSectionProps.Append(new[] { element.Elements<Columns>()?.FirstOrDefault()?.CloneNode(true) });
            newSectionProps.Append(new[] { element.Elements<DocGrid>()?.FirstOrDefault()?.CloneNode(true) });
        }
    }
}
