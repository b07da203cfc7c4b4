/*
 * Pairs one stored value with a list of ids, which the constructor creates empty.
 */
using System;
using System.Collections;

namespace Buckets
{
    internal class ValueBucket
	{
		internal System.Object Value;
        internal ArrayList Ids;

        public ValueBucket()
		{
            Runtime3.Bootstrap.Initialize();

            Ids = new System.Collections.ArrayList();
		}
	}
}
