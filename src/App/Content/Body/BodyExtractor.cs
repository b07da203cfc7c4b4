/*
 * Hands the compound file's root to a PropertySetWriter, which fills the property bag and
 * parameter set. Only after that read are two root entries removed. If the parameter set holds a
 * particular entry, that entry becomes the bag's notes and is then removed from the set. A null
 * file leaves everything unchanged.
 */
namespace App.Content.Body
{
    using Documents = global::Documents;

    class BodyExtractor
    {
        internal static void ExtractBody(Archive2.CompoundFile2 file, Metadata3.PropertyBag properties, Binding.ParameterSet parameters)
        {
            if (file != null)
            {
                Metadata4.PropertySetWriter writer = new Metadata4.PropertySetWriter();
                writer.ReadSummaryStreams(file.Root, properties, parameters);
                file.Root.Remove(Config2.FeatureFlags.atbh(237702));
                file.Root.Remove(Config2.FeatureFlags.atbh(237744));

                if (parameters.Contains(Config2.FeatureFlags.atbh(237802)))
                {
                    Documents.Properties.CustomProperty property = parameters[Config2.FeatureFlags.atbh(237832)];
                    // A byte[] value is decoded as UTF-16 with its last two bytes dropped, so it
                    // must hold at least two bytes; any other value is stored through the
                    // property's ToString.
                    if (property.GetValue() is byte[])
                    {
                        byte[] bs = (byte[])property.GetValue();
                        properties.SetNotes(System.Text.Encoding.Unicode.GetString(bs, 0, bs.Length - 2));
                    }
                    else
                    {
                        properties.SetNotes(property.ToString());
                    }
                    parameters.RemoveByName(Config2.FeatureFlags.atbh(237862));
                }
            }
        }
    }
}
