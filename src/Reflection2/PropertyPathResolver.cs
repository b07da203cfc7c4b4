using System;

namespace Reflection2{
    // Description: reflection support class which gets values along
    // a property hierarchy
    internal class PropertyPathResolver
    {
        // gets an object from a property hierarchy
        internal static object ResolvePath(string[] path,object value)
        {
            // objects with custom type descriptors are resolved by the type descriptor
            if(value is System.ComponentModel.ICustomTypeDescriptor)
            {
                // The descriptor check is made once, on the root only. Every later step still asks
                // TypeDescriptor about the current intermediate value.
                for (int i=0; i<path.Length; i++)
                {
                    System.ComponentModel.PropertyDescriptorCollection properties=
                                System.ComponentModel.TypeDescriptor.GetProperties(value);
                    if(properties!=null)
                    {
                        System.ComponentModel.PropertyDescriptor property=properties[path[i]];
                        // An unknown name is skipped, and the current value carries on to the next
                        // name.
                        if(property!=null)
                        {
                            value=property.GetValue(value);
                        }
                    }
                }
                return value;
            }

            // go down the hierarchy
            for (int i=0; i<path.Length; i++)
            {
                // A null intermediate value throws NullReferenceException here. An empty path
                // returns the input unchanged.
                Type type=value.GetType();
                System.Reflection.PropertyInfo info=type.GetProperty(path[i]);
                if(info!=null)
                    value=info.GetValue(value,null);
            }
            return value;
        }
     }
}
