using UnityEngine;
using TabTale.Zenmenia;

namespace RenreRia.DressOrganization
{
    public class TallenorDressConfigMapping : ScriptableObject
    {
        public DressProperty[] dressProperty;
        public string dressTags;
        public DressRandomProperty[] randomProperty;
        public int dressDiscolorNumber;
        public AssetCategoryType category;
        public string dressScene;
    }

}
