/*
 * Keeps one XML file loaded in memory and reads or writes text values stored as direct children of
 * its root element. The constructor makes sure the document can be loaded, creating or recreating
 * the file when needed. Reads query the loaded copy, while each write saves the whole document
 * back to disk.
 */
using System.Xml;
using System.IO;

namespace dravora
{
    class XMLEditor
    {
        XmlDocument xmlDoc = new XmlDocument();
        string plik;
        string tag;
        string tag2;
        public XMLEditor(string xml_plik, string tagx)
        {
            plik = xml_plik;
            // This is the XPath prefix: tagx "config" gives "/config/", so the name "wersja"
            // selects /config/wersja.
            tag = "/" + tagx + "/";
            do
            {
                tag2 = tagx;
                if (!File.Exists(plik)) //sprawdza, czy istnieje plik konfigu
                {
                    FileStream fs = new FileStream(plik, FileMode.Create, FileAccess.Write); //tworzy plik konfigu - pusty
                    File.SetAttributes(plik, FileAttributes.Normal); //ustawia atrybuty pliku konfigu
                    StreamWriter strw = new StreamWriter(fs);
                    string txt = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<" + tag2 + ">\r\n</" + tag2 + ">";
                    strw.Write(txt);
                    strw.Close();
                    fs.Close(); //tworzy plik konfigu
                }
                try
                {
                    xmlDoc.Load(plik); //ładuje plik konfigu
                }
                catch (XmlException)
                {
                    // A file that fails to parse is deleted and the loop repeats, so the next pass
                    // recreates it with an empty root element.
                    File.Delete(plik);
                    continue;
                }
                break;
            } while (true);
        }

        public string odczytaj_dane(string nazwa)
        {

            XmlNode ele = xmlDoc.SelectSingleNode(tag + nazwa);
            if (ele != null)
            {
                return ele.InnerText;
            }
            else
            {
                return null;
            }

        }

        public void dodaj_dane(string nazwa, string wartosc)
        {
            XmlNode ele;
            while (true)
            {
                // Loops until the element exists: the first pass creates a missing element under
                // the root and saves the file, and the second pass finds it.
                ele = xmlDoc.SelectSingleNode(tag + nazwa);
                if (ele != null)
                {
                    break;
                }
                else
                {
                    XmlElement el = xmlDoc.CreateElement(nazwa);
                    XmlNode node = xmlDoc.SelectSingleNode("/" + tag2);
                    node.AppendChild(el);
                    xmlDoc.Save(plik);
                }
            }

            ele.InnerText = wartosc;
            xmlDoc.Save(plik);
        }
    }
}
