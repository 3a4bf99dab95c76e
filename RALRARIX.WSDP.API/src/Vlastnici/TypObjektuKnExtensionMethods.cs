/*
 * Translates a TypObjektuKn value into the matching TypSeznamuObjektuType through a fixed lookup
 * table, rejecting values the table lacks.
 */
using RALRARIX.WSDP.v28.Sestavy;
using System;
using System.Collections.Generic;

namespace RALRARIX.WSDP.API.Vlastnici
{
	public static class TypObjektuKnExtensionMethods
	{
		private static readonly Dictionary<TypObjektuKn, TypSeznamuObjektuType> objektKnToTypSeznamuObjektu = new Dictionary<TypObjektuKn, TypSeznamuObjektuType>()
		{
			{ TypObjektuKn.PAR, TypSeznamuObjektuType.PARCELY },
			{ TypObjektuKn.STA, TypSeznamuObjektuType.STAVEBNI_OBJEKTY }
		};

		public static TypSeznamuObjektuType GetTypSeznamuObjektuType(this TypObjektuKn typKn)
		{
			// Catches enum values outside PAR and STA, such as a cast integer, and throws
			// ArgumentException; both declared members are mapped.
			if (!objektKnToTypSeznamuObjektu.ContainsKey(typKn))
			{
				throw new ArgumentException($"Could note resolved {nameof(TypSeznamuObjektuType)} type, {typKn} does not exists!");
			}
			
			return objektKnToTypSeznamuObjektu[typKn];
		}
	}
}
