/*
 * Checks that XMLEditor creates a missing file with the given root element and returns null for an
 * absent key, and that it replaces non-XML content so a second instance reads back the written
 * value.
 */
using System.IO;
using dravora;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
    public class XMLEditorTests
    {
        /// <summary>
        /// A fresh random path for each test instance.
        /// </summary>
        readonly string plik = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        [Fact]
        public void BrakujacyPlikPowstajeZKorzeniemIBezDanych()
        {
            XMLEditor xml = new XMLEditor(plik, "config");
            Assert.Contains("<config>", File.ReadAllText(plik));
            Assert.Null(xml.odczytaj_dane("wersja"));
        }

        [Fact]
        public void PlikNieXmlPowstajeOdNowa()
        {
            File.WriteAllText(plik, "to nie jest xml");
            new XMLEditor(plik, "config").dodaj_dane("wersja", "1.0.0");
            Assert.Equal("1.0.0", new XMLEditor(plik, "config").odczytaj_dane("wersja"));
        }
    }
}
