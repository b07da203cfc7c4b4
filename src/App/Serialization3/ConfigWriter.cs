using System.Xml;

namespace App.Serialization3
{
    /// <summary>
    /// Esta clase maneja los PostDatas del Menú (Login/Logout) grupo etc y la hemos hecho de urgencia
    /// para las post-datas de login, más adelante con las definiciones futuras
    /// del menú (cuando salgan) se intentará incluir type, name y función para las post datas en el xml
    /// </summary>
    internal class ConfigWriter
    {
        private Web.Build.SiteBuilder site; // El menú
        private agw.Workbook2 workbook; // Las opciones de idioma
        private string header;
        /// <summary>
        /// El para guardar el menú cuando lo recibimos por primera vez
        /// </summary>
        internal ConfigWriter(Web.Build.SiteBuilder builder)
        {
            header = Config2.FeatureFlags.atbh(132688);

            site = builder;
            // builder must not be null, because its project is read here.
            workbook = builder.project;
            return;
        }
        /// <summary>
        /// El que hay que modificar para meter también las funciones y name/type
        /// </summary>
        /// <param name="writer">la instancia del XmlTextWriter del que estamos generando el xml del Menú</param>
        internal void WriteXml(XmlTextWriter writer)
        {
            // With no fragment nothing is written, not even an empty element.
            App.Fragments.Fragment fragment = workbook.kek;
            if (fragment != null)
            {
                writer.WriteStartElement(Config2.FeatureFlags.atbh(132798));
                // The attribute is left out when the label is empty.
                if (fragment.label.Length > 0)
                    writer.WriteAttributeString(Config2.FeatureFlags.atbh(132824), fragment.label);
                // Each entry must be a string, or the loop throws InvalidCastException. WriteRaw
                // copies it unescaped, so it has to be well-formed XML.
                foreach (string entry in fragment.entries)
                    writer.WriteRaw(entry);
                writer.WriteEndElement();
            }
            return;
        }
    }
}
