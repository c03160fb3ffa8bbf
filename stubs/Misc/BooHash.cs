// Stand-in for the Boo.Lang runtime: Hash, a serializable Hashtable.
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace Boo.Lang
{
	[Serializable]
	public class Hash : Hashtable
	{
		public Hash() {}

		protected Hash(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
