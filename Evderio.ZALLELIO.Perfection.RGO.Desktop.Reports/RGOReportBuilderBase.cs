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
        protected const string cLargeFloatAprovedFormat = "0.00e+00";
        protected ParagraphProperties mDefaultParagraphProperties { get; set; }
        protected RunProperties mDefaultRunProperties { get; set; }

        protected void InitPropsArial12()
        {
            mDefaultParagraphProperties = new ParagraphProperties() { Justification = new Justification() { Val = JustificationValues.Center } };
            mDefaultRunProperties = new RunProperties(new FontSize() { Val = "24" })
            {
                RunFonts = new RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" },
                FontSizeComplexScript = new FontSizeComplexScript() { Val = "24" }
            };
        }

        protected static string CarringText(string rawString)
        {
            if (rawString == null)
            {
                return "";
            }
            string replaceString = rawString.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
            return replaceString;
        }

        protected WordprocessingDocument GetTemplate(string path)
        {
            mTemplateStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var templageDoc = WordprocessingDocument.Open(mTemplateStream, false);
            return templageDoc;
        }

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
            foreach (IdPartPair Part in sourceDoc.Parts)
                report.AddPart(Part.OpenXmlPart, Part.RelationshipId);
            report.MainDocumentPart.Document.Body.RemoveAllChildren();
        }

        protected static void ChangeInnerTags(Dictionary<string, string> changeDict, OpenXmlElement element)
        {
            var innerText = element.InnerXml;
            foreach (var change in changeDict)
            {
                innerText = innerText.Replace(change.Key, CarringText(change.Value));
            }
            element.InnerXml = innerText;
        }

        protected void CloneSectionProperties(OpenXmlElement element, SectionProperties nSp)
        {
            SectionProperties sp = nSp;
            OpenXmlElement[] openXmlElementArray1 = new OpenXmlElement[1];
            int index1 = 0;
            IEnumerable<FooterReference> footerReferences = element.Elements<FooterReference>();
            OpenXmlElement openXmlElement1 = (footerReferences != null ? footerReferences.FirstOrDefault()?.CloneNode(true) : null);
            openXmlElementArray1[index1] = openXmlElement1;
            sp.Append(openXmlElementArray1);
            SectionProperties sectionProperties1 = nSp;
            OpenXmlElement[] openXmlElementArray2 = new OpenXmlElement[1];
            int index2 = 0;
            IEnumerable<PageSize> source1 = element.Elements<PageSize>();
            OpenXmlElement openXmlElement2 = (source1 != null ? source1.FirstOrDefault()?.CloneNode(true) : null);
            openXmlElementArray2[index2] = openXmlElement2;
            sectionProperties1.Append(openXmlElementArray2);
            SectionProperties sp3 = nSp;
            OpenXmlElement[] openXmlElementArray3 = new OpenXmlElement[1];
            int index3 = 0;
            IEnumerable<PageMargin> source2 = element.Elements<PageMargin>();
            OpenXmlElement openXmlElement3 = (source2 != null ? source2.FirstOrDefault()?.CloneNode(true) : null);
            openXmlElementArray3[index3] = openXmlElement3;
            sp3.Append(openXmlElementArray3);
            SectionProperties sp4 = nSp;
            OpenXmlElement[] openXmlElementArray4 = new OpenXmlElement[1];
            int index4 = 0;
            IEnumerable<Columns> source3 = element.Elements<Columns>();
            OpenXmlElement openXmlElement4 = (source3 != null ? source3.FirstOrDefault()?.CloneNode(true) : null);
            openXmlElementArray4[index4] = openXmlElement4;
            sp4.Append(openXmlElementArray4);
            SectionProperties sectionProperties2 = nSp;
            OpenXmlElement[] openXmlElementArray5 = new OpenXmlElement[1];
            int index5 = 0;
            IEnumerable<DocGrid> source4 = element.Elements<DocGrid>();
            OpenXmlElement openXmlElement5 = (source4 != null ? source4.FirstOrDefault()?.CloneNode(true) : null);
            openXmlElementArray5[index5] = openXmlElement5;
            sectionProperties2.Append(openXmlElementArray5);
        }
    }
}
