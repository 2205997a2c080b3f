/*
 * Stores the character outfit catalogue as an asset loaded from the "OutlookData" resource. It
 * holds editable upper and lower parts, accessories, part groups, per-character defaults, and
 * accessory placement maps keyed by group hash. Commit flattens upper parts, lower parts and
 * accessories into partsDatas. For each accessory, it turns the mappings into per-part placement
 * details and a list of part ids the accessory can't be worn with. Several lookups append a new
 * entry on a miss instead of returning null, so reading can grow the arrays. GetData caches the
 * asset in a static field that the nested classes also use.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Data;

public class OutlookData : ScriptableObject
{
    /// <summary>
    /// One flattened catalogue entry built by Commit from an upper part, a lower part or an
    /// accessory. Its name and description come from translation keys built from the id.
    /// </summary>
    [Serializable]
    public class PartsData
    {
        public int id;
        public CharacterId characterId;
        public string[] modelNames = new string[] { };
        public string modelGroupHash = string.Empty;
        public string altName = string.Empty;
        public AccessoriePosition accessoriePosition;
        public OutlookPosition position;
        public int[] restrictIds = new int[] { };
        public DecrorationMapDetail[] decrorationMapDetails;
        public Dictionary<int, DecrorationMapDetail> decrorationMapDetailDict = new Dictionary<int, DecrorationMapDetail>();
        public int cost = 0;
        public BuyType buyType = BuyType.COIN;
        public string spriteName = string.Empty;
        public int minLevel = 0;
        public int sorting = 0;
        public bool isEventOutlook = false;
        public bool isAvailable = false;

        public string name { get { return Translate.T("outlook." + id + ".name"); } }
        public string description { get { return Translate.T("outlook." + id + ".description"); } }

        /// <summary>
        /// Upper and lower parts use their first model name. Accessories pick the name for the
        /// character: a mapped id of 3 reads modelNames[2]. A slot beyond the array or an empty
        /// slot gives an empty path, as do effects and any other position.
        /// </summary>
        public string GetModelPrefabPath(CharacterId characterId)
        {
            switch( position ) {
            case OutlookPosition.UPPER:
				return "Outlooks/UpperParts/" + modelNames[0];
			case OutlookPosition.LOWER:
				return "Outlooks/LowerParts/" + modelNames[0];
			case OutlookPosition.ACCESSORIE:
                int accessorieId = Common.CharacterEnum2CharacterId(characterId) - 1;
                if (accessorieId >= modelNames.Count() || string.IsNullOrEmpty(modelNames[accessorieId]))
                    return string.Empty;
                return "Outlooks/Accessories/" + modelNames[accessorieId];
            case OutlookPosition.EFFECT:
                return string.Empty;
            default:
                return string.Empty;
            }
        }

        /// <summary>
        /// Levels below 1, including the default 0, display as "LV.1".
        /// </summary>
        public string minLevelString { get { return "LV." + Mathf.Max(1, minLevel); } }

        /// <summary>
        /// Event outlooks are never unlockable, even when marked available.
        /// </summary>
        public bool canUnlock { get { return isAvailable && !isEventOutlook; } }

        /// <summary>
        /// Back and tail accessories count as the lower section; every other accessory position
        /// counts as upper.
        /// </summary>
        public OutlookSection outlookSection { 
            get {
                switch(accessoriePosition) {
                case AccessoriePosition.BACK:
                case AccessoriePosition.TAIL:
                    return OutlookSection.LOWER;
				default:
					return OutlookSection.UPPER;
				}
			} 
		}
	}

    /// <summary>
    /// Placement of an accessory on one part, attached under the named child object. A canWear of
    /// false marks that part as incompatible.
    /// </summary>
    [Serializable]
    public class DecrorationMapDetail
    {
        public int outlookId;
        public string parentObjectName = string.Empty;
        public Vector3 relativePosition;
        public Vector3 relativeScale = new Vector3(1f, 1f, 1f);
        public Vector3 relativeRotation;
        public bool canWear;
    }

	/// <summary>
	/// Editable upper or lower part; groupHash links it to a PartsGroup.
	/// </summary>
	[Serializable]
	public class PartsBasic
	{
		public int id;
		public CharacterId characterId;
		public string name = string.Empty;
		public string modelName = string.Empty;
		public string spriteName = string.Empty;
		public int cost = 0;
		public BuyType buyType = BuyType.COIN;
		public string groupHash;
        public int minLevel = 0;
        public int sorting = 0;
        public bool isEventOutlook = false;
        public bool isAvailable = false;

        /// <summary>
        /// Searches upper groups first, then lower groups, so the returned index alone doesn't say
        /// which array it came from. An unknown hash is cleared as a side effect, and later calls
        /// then return -1 straight away.
        /// </summary>
        public int groupIndex {
            get {
                if (string.IsNullOrEmpty(groupHash))
                    return -1;
                OutlookData data = OutlookData.GetData();
                for (int i = 0; i < data.upperPartsGroups.Length; i++)
                    if (data.upperPartsGroups[i].groupHash == groupHash)
                        return i;
                for (int i = 0; i < data.lowerPartsGroups.Length; i++)
                    if (data.lowerPartsGroups[i].groupHash == groupHash )
						return i;
                groupHash = string.Empty;
                return -1;
            }
        }
    }

    /// <summary>
    /// Editable accessory whose modelNames hold one entry per character, indexed by mapped
    /// character id minus 1.
    /// </summary>
    [Serializable]
    public class PartsAccessorie
    {
        public int id;
        public AccessoriePosition accessoriePosition;
        public string name;
        public string[] modelNames = new string[] { };
        public string spriteName = string.Empty;
        public int cost;
        public BuyType buyType = BuyType.COIN;
        public int minLevel = 0;
        public int sorting = 0;
        public bool isEventOutlook = false;
        public bool isAvailable = false;
        public bool isSameModelName = false;

        /// <summary>
        /// Past the end of the array, the result is empty. An existing but empty slot falls back to
        /// the character enum's name.
        /// </summary>
        public string GetModelName(CharacterId characterId)
        {
			int accessorieId = Common.CharacterEnum2CharacterId(characterId) - 1;
            if (accessorieId >= modelNames.Count())
                return string.Empty;
            
            if (string.IsNullOrEmpty(modelNames[accessorieId]))
                return characterId.ToString();
            return modelNames[accessorieId];
        }

		/// <summary>
		/// Grows the array with empty strings until the slot exists. With one entry and a target
		/// index of 3, slots 1 to 3 are added, and then slot 3 is set.
		/// </summary>
		public void SetModelName(CharacterId characterId, string modelName)
		{
			int accessorieId = Common.CharacterEnum2CharacterId(characterId) - 1;
            if( accessorieId >= modelNames.Count() ) {
                var mNames = modelNames.ToList();
                while(accessorieId >= mNames.Count()) {
                    mNames.Add(string.Empty);
                }
                modelNames = mNames.ToArray();
            }

            modelNames[accessorieId] = modelName;
        }

		public OutlookSection outlookSection { 
			get {
				switch(accessoriePosition) {
				case AccessoriePosition.BACK:
				case AccessoriePosition.TAIL:
					return OutlookSection.LOWER;
				default:
					return OutlookSection.UPPER;
				}
			} 
		}

        /// <summary>
        /// Shallow copy: the clone shares the modelNames array, so setting an existing slot changes
        /// both. Padding gives only the edited object a new array.
        /// </summary>
        public PartsAccessorie Clone()
        {
            return (PartsAccessorie)this.MemberwiseClone();
        }

	}

    [Serializable]
    public class PartsGroup
    {
        public string groupHash;
        public CharacterId characterId;
		public string groupName;

		/// <summary>
		/// Returns the first upper part with this group hash, then the first lower part. It returns
		/// null if none matches, or if groupName is empty even when the hash matches.
		/// </summary>
		public OutlookData.PartsBasic GetSamplePart()
		{
			if( string.IsNullOrEmpty(groupName) )
				return null;
			OutlookData data = OutlookData.GetData();
			foreach( PartsBasic parts in data.upperParts ) {
				if( parts.groupHash == groupHash )
					return parts; 
			}
			foreach( PartsBasic parts in data.lowerParts ) {
				if( parts.groupHash == groupHash )
					return parts; 
			}
			return null;
		}
	}

    [Serializable]
    public class DefaultOutlook
    {
        public CharacterId characterId;
        public int defaultUpperPart;
        public int defaultLowerPart;
        public int defaultHeadpeice;
        public int defaultDecoration;
        public int defaultEffect;
        public int price;

        /// <summary>
        /// Builds a new OutlookSet on every read, with ids in the order upper, lower, headpiece,
        /// decoration, effect.
        /// </summary>
        public OutlookSet outlookSet
        {
            get
            {
                var outlookIds = new int[] { defaultUpperPart, defaultLowerPart, defaultHeadpeice, defaultDecoration, defaultEffect };
                return new OutlookSet(characterId, outlookIds.ToList());
            }
        }
    }

    /// <summary>
    /// Placement details for one accessory, identified by partsDecorationId, with one detail per
    /// part group hash.
    /// </summary>
    [Serializable]
    public class OutlookMapping
    {
        public OutlookMappingDetail[] outlookMappingDetails = new OutlookMappingDetail[] { };
        public int partsDecorationId;

        /// <summary>
        /// Linear search of the accessories array; null when no accessory has this id.
        /// </summary>
        public PartsAccessorie partsAccessorie
        {
            get
            {
                foreach (PartsAccessorie parts in OutlookData.GetData().accessories)
                {
                    if (parts.id == partsDecorationId)
                        return parts;
                }
                return null;
            }
        }

        /// <summary>
        /// A miss creates a default detail (unit scale, canWear false) and appends it, so reading
        /// also adds entries.
        /// </summary>
        public OutlookMappingDetail GetMappingDetail(string groupHash)
        {
            for (int i = 0; i < outlookMappingDetails.Count(); i++)
            {
                if (outlookMappingDetails[i].groupHash == groupHash)
                    return outlookMappingDetails[i];
            }
            OutlookMappingDetail detail = new OutlookMappingDetail();
            detail.groupHash = groupHash;
            SetMappingDetail(detail);
            return detail;
        }

        /// <summary>
        /// Replaces every detail with the same hash and appends only when none exists.
        /// </summary>
        public void SetMappingDetail(OutlookMappingDetail detail)
        {
            bool isExists = false;
            for (int i = 0; i < outlookMappingDetails.Count(); i++)
            {
                if (outlookMappingDetails[i].groupHash == detail.groupHash)
                {
                    outlookMappingDetails[i] = detail;
                    isExists = true;
                }
            }

            if (!isExists)
            {
                var details = outlookMappingDetails.ToList();
                details.Add(detail);
                outlookMappingDetails = details.ToArray();
            }
        }

        /// <summary>
        /// Shallow copy that shares outlookMappingDetails until an append gives one object a new
        /// array.
        /// </summary>
        public OutlookMapping Clone()
        {
            return (OutlookMapping)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Editable placement form that Commit copies into a DecrorationMapDetail for each part in the
    /// group.
    /// </summary>
    [Serializable]
    public class OutlookMappingDetail
    {
        public string groupHash = string.Empty;
        public string parentObjectName = string.Empty;
        public UnityEngine.Vector3 relativePosition;
        public UnityEngine.Vector3 relativeScale = new UnityEngine.Vector3(1f, 1f, 1f);
        public UnityEngine.Vector3 relativeRotation;
        public bool canWear;
    }

    public PartsData[] partsDatas = new PartsData[] { };
    public PartsBasic[] upperParts = new PartsBasic[] { };
    public PartsBasic[] lowerParts = new PartsBasic[] { };
    public PartsAccessorie[] accessories = new PartsAccessorie[] { };
    public PartsAccessorie[] effects = new PartsAccessorie[] { };
    public PartsGroup[] upperPartsGroups = new PartsGroup[] { };
    public PartsGroup[] lowerPartsGroups = new PartsGroup[] { };
    public DefaultOutlook[] defaultOutlooks = new DefaultOutlook[] { };
    public OutlookMapping[] outlookMaps = new OutlookMapping[] { };
    public int[] sorting = new int[] { };

    /// <summary>
    /// The loaded asset is shared by every caller and by the nested classes.
    /// </summary>
    private static OutlookData _outlookData;

    /// <summary>
    /// If the resource is missing, null is returned, and the load is tried again on the next call.
    /// </summary>
    public static OutlookData GetData()
    {
        if( _outlookData == null ) {
            _outlookData = Resources.Load("OutlookData") as OutlookData;
        }
        return _outlookData;
    }

	/// <summary>
	/// Entries are added in the order upper, lower, then accessories. Each accessory's mapping pass
	/// therefore sees all parts and only the accessories added before it.
	/// </summary>
	public void Commit()
	{
		var partsDataList = new List<PartsData>();
		upperParts.ToList().ForEach((PartsBasic upper)=> 
        {
            partsDataList.Add(new PartsData()
            {
                id = upper.id,
                characterId = upper.characterId,
                modelNames = new string[] {upper.modelName},
                modelGroupHash = upper.groupHash,
                cost = upper.cost,
                buyType = upper.buyType,
                decrorationMapDetails = new DecrorationMapDetail[] { },
                spriteName = upper.spriteName,
                altName = upper.name,
                sorting = upper.sorting,
                minLevel = upper.minLevel,
                isAvailable = upper.isAvailable,
                isEventOutlook = upper.isEventOutlook
            });
        });
		lowerParts.ToList().ForEach((PartsBasic lower) => 
        {
            partsDataList.Add(new PartsData()
            {
                id = lower.id,
                characterId = lower.characterId,
                position = OutlookPosition.LOWER,
                modelNames = new string[] { lower.modelName},
                modelGroupHash = lower.groupHash,
                cost = lower.cost,
                buyType = lower.buyType,
                decrorationMapDetails = new DecrorationMapDetail[] { },
                spriteName = lower.spriteName,
                altName = lower.name,
                sorting = lower.sorting,
                minLevel = lower.minLevel,
                isAvailable = lower.isAvailable,
                isEventOutlook = lower.isEventOutlook
            });
		});
		// Every detail in every mapping with this accessory's id matches every listed entry that
		// has the same group hash. Each part gets at most one detail, the first found. Example: a
		// detail for hash "g1" with canWear false, and parts 5 and 6 in g1, yields two details and
		// restrictIds {5, 6}. Earlier accessories carry an empty hash, so a detail with an empty
		// hash matches them as well.
		accessories.ToList().ForEach((PartsAccessorie accessorie) => 
        {
            var restrictIds = new List<int>();
            var detailMaps = new List<DecrorationMapDetail>();
            var ids = new List<int>();
            outlookMaps.ToList().ForEach((OutlookMapping outlookMapping) =>
            {
                if (outlookMapping.partsDecorationId != accessorie.id)
                    return;
                outlookMapping.outlookMappingDetails.ToList().ForEach((OutlookMappingDetail outlookMappingDetail) =>
                {
                    partsDataList.ForEach((PartsData partData) => 
                    {
                        if (partData.modelGroupHash == outlookMappingDetail.groupHash && !ids.Contains(partData.id)) {
                            var detail = new DecrorationMapDetail();
                            detail.outlookId = partData.id;
                            detail.parentObjectName = outlookMappingDetail.parentObjectName;
                            detail.relativePosition = outlookMappingDetail.relativePosition;
                            detail.relativeScale = outlookMappingDetail.relativeScale;
                            detail.relativeRotation = outlookMappingDetail.relativeRotation;
                            detail.canWear = outlookMappingDetail.canWear;
                            detailMaps.Add(detail);
                            ids.Add(partData.id);

                            if (!outlookMappingDetail.canWear)
                                restrictIds.Add(partData.id);
                        }
                    });
                });
            });
            partsDataList.Add(new PartsData()
            {
                id = accessorie.id,
                position = OutlookPosition.ACCESSORIE,
                modelNames = accessorie.modelNames,
                modelGroupHash = string.Empty,
                restrictIds = restrictIds.ToArray(),
                cost = accessorie.cost,
                buyType = accessorie.buyType,
                decrorationMapDetails = detailMaps.ToArray(),
                spriteName = accessorie.spriteName,
                altName = accessorie.name,
                sorting = accessorie.sorting,
                minLevel = accessorie.minLevel,
                accessoriePosition = accessorie.accessoriePosition,
                isAvailable = accessorie.isAvailable,
                isEventOutlook = accessorie.isEventOutlook
            });
        });
        // Replaces the whole array, so entries from a previous Commit don't survive.
        partsDatas = partsDataList.ToArray();
	}

    /// <summary>
    /// Returns the first mapping for this accessory, or appends a new empty one and returns it.
    /// </summary>
    public OutlookMapping GetAccessorieMaps(int partsAccessorieId)
    {
        var outlookMapsList = outlookMaps.ToList();
        foreach (OutlookMapping outlookMapping in outlookMaps)
        {
            if (outlookMapping.partsDecorationId == partsAccessorieId)
                return outlookMapping;
        }

        var newMap = new OutlookMapping();
        newMap.partsDecorationId = partsAccessorieId;
        outlookMapsList.Add(newMap);
        outlookMaps = outlookMapsList.ToArray();
        return newMap;
    }

    /// <summary>
    /// On a miss, appends a default entry for the character with every part id 0.
    /// </summary>
    public DefaultOutlook GetDefaultOutlook(CharacterId characterId)
    {
        for (int i = 0; i < defaultOutlooks.Count(); i++)
        {
            if (defaultOutlooks[i].characterId == characterId)
                return defaultOutlooks[i];
        }
        var defaultOutlooksList = defaultOutlooks.ToList();
        var defaultOutlook = new DefaultOutlook();
        defaultOutlook.characterId = characterId;
        defaultOutlooksList.Add(defaultOutlook);
        defaultOutlooks = defaultOutlooksList.ToArray();
        return defaultOutlook;
    }

    /// <summary>
    /// Only replaces existing entries for the character, including every duplicate. If no entry
    /// exists, nothing is added, so GetDefaultOutlook must create one first.
    /// </summary>
    public void SetDefaultOutlook(CharacterId characterId, DefaultOutlook defaultOutlook)
    {
        for (int i = 0; i < defaultOutlooks.Count(); i++)
        {
            if (defaultOutlooks[i].characterId == characterId)
                defaultOutlooks[i] = defaultOutlook;
        }
    }
}
