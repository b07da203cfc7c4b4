/*
 * A Hashtable from uint ids to graphic objects, with two id policies chosen by useNew: high-bit
 * ids handed out in sequence, or reuse of the lowest empty slot. Add does nothing unless its flag
 * check is true. Remove either deletes a key or blanks a slot so it can be reused.
 */
using System;
using System.Collections;
using System.Reflection;

namespace Handles3
{
	[DefaultMember("Item")]
	internal class HandleTable : Hashtable
	{
		private readonly bool useNew;
		private uint nextId;
		internal HandleTable(bool useNew)
		{
			this.useNew = useNew;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal IGraphicObject GetObject(uint id)
		{
			// Returns null both for an unknown id and for a slot holding null.
			if (base.ContainsKey(id))
			{
				return this[id] as IGraphicObject;
			}
			return null;
		}
		internal void Add(IGraphicObject graphicObject)
		{
			if (Config2.FeatureFlags.atbg(22668))
			{
				uint id;
				if (this.useNew)
				{
					// While 19 or fewer entries exist, each id is nextId with bit 31 set, so
					// nextId 0 gives 2147483648. Later objects keep the id they already carry.
					if (base.Count <= 19)
					{
						id = this.nextId++;
						id |= 2147483648u;
						graphicObject.SetObjectId(id);
					}
					else
					{
						id = graphicObject.GetObjectId();
					}
				}
				else if (graphicObject == null)
				{
					// A null object takes the next sequential id.
					id = this.nextId++;
				}
				else
				{
					id = this.FindFreeSlot();
				}
				this[id] = graphicObject;
			}
		}
		internal void Remove(uint id)
		{
			if (this.useNew)
			{
				// Ids with bit 31 set are never removed.
				if ((id & 2147483648u) == 2147483648u)
				{
					return;
				}
				base.Remove(id);
				return;
			}
			else
			{
				// Keeps the key with a null value so FindFreeSlot can hand this slot out again.
				this[id] = null;
			}
		}
		/// <summary>
		/// Expects keys 0 to Count-1 to all be present. It throws on a gap, and also when no slot
		/// holds null.
		/// </summary>
		[Markup2.Flag(true)]
		private uint FindFreeSlot()
		{
			for (uint slot = 0u; slot < (uint)base.Count; slot += 1u)
			{
				if (!base.ContainsKey(slot))
				{
					throw new Exception(Config2.FeatureFlags.atbh(566814));
				}
				if (this[slot] == null)
				{
					return slot;
				}
			}
			throw new Exception(Config2.FeatureFlags.atbh(566752));
		}
	}
}
