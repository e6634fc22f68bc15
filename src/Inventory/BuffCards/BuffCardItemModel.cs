/*
 * Card item that carries a buff plus display settings for its image and two layered image effects.
 * Both the buff and the card fields are parsed from the same custom data JSON. The effects come
 * from one comma-separated string of ten values, and a string with any other count leaves all
 * effect fields at their defaults.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Inventory.BuffCards
{
    /// <summary>
    /// Intermediate JSON shape; ImageEffectSettings stays a single string and is split by the
    /// constructor.
    /// </summary>
    public class BuffCardItemModelRaw
    {
        public string CardImageName;
        public string ImageEffectTextureName;
        public string ImageEffectSettings;
    }
    public class BuffCardItemModel : ItemModel
	{
        public string CardImageName = "Default";
        public string ImageEffectTextureName = "DefaultEffect";
        public Color32 ImageEffect1ColorRGBA = Color.white; //CAREFUL! This has gamma applied when entered in the inspector makes your colors dark
        public float ImageEffect1ScrollX;
        public float ImageEffect1ScrollY;
        public float ImageEffect1TileX;
        public float ImageEffect1TileY;
        public Color32 ImageEffect2ColorRGBA = Color.white;  //CAREFUL! This has gamma applied when entered in the inspector makes your colors dark
        public float ImageEffect2ScrollX;
        public float ImageEffect2ScrollY;
        public float ImageEffect2TileX;
        public float ImageEffect2TileY;

        public BuffCardItemModel() { }

        public BuffCardItemModel(string id, string name, string description, Rarity.RarityType rarityType, int stackedCount, 
            string[] firstTimeRewardIDs, string customData = null)
            : base(id, name, description, ItemType.Card, rarityType, stackedCount, firstTimeRewardIDs)
        {
            if (customData != null)
            {
                BuffModel = Inventory.Buffs.BuffModel.FromRaw(customData);

                // Read from the same JSON as the buff, since each parser picks up only its own
                // fields.
                BuffCardItemModelRaw rawCardItemModel = JsonUtility.FromJson<BuffCardItemModelRaw>(customData);
                CardImageName = rawCardItemModel.CardImageName;
                ImageEffectTextureName = rawCardItemModel.ImageEffectTextureName;

                // Only the whole string is trimmed, and float.Parse accepts the spaces left around
                // each entry.
                string[] effectSettings = rawCardItemModel.ImageEffectSettings != null ? rawCardItemModel.ImageEffectSettings.Trim().Split(',') : null;
                // Image names set above are kept even when the effect settings are missing or
                // malformed.
                if(effectSettings == null || effectSettings.Length != 10)
                {
                    return;
                }
                // Order per effect: hex color, scroll X, scroll Y, tile X, tile Y; entries 0–4
                // describe effect 1 and 5–9 describe effect 2.
                ImageEffect1ColorRGBA = hexIntoToColor32(effectSettings[0]);
                // InvariantCulture makes "0.5" parse the same on any locale.
                ImageEffect1ScrollX = float.Parse(effectSettings[1], CultureInfo.InvariantCulture);
                ImageEffect1ScrollY = float.Parse(effectSettings[2], CultureInfo.InvariantCulture);
                ImageEffect1TileX = float.Parse(effectSettings[3], CultureInfo.InvariantCulture);
                ImageEffect1TileY = float.Parse(effectSettings[4], CultureInfo.InvariantCulture);
                ImageEffect2ColorRGBA = hexIntoToColor32(effectSettings[5]);
                ImageEffect2ScrollX = float.Parse(effectSettings[6], CultureInfo.InvariantCulture);
                ImageEffect2ScrollY = float.Parse(effectSettings[7], CultureInfo.InvariantCulture);
                ImageEffect2TileX = float.Parse(effectSettings[8], CultureInfo.InvariantCulture);
                ImageEffect2TileY = float.Parse(effectSettings[9], CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// Reads the hex as RRGGBBAA: "FF8000FF" gives r 255, g 128, b 0, a 255. Values with the
        /// top bit set parse as negative ints, but masking each byte after the shift still gives
        /// the right component. A six-digit value such as "FF8000" leaves r at 0 and shifts each
        /// channel one place.
        /// </summary>
        private Color32 hexIntoToColor32(string hexString)
        {

            int hexValue = int.Parse(hexString, System.Globalization.NumberStyles.HexNumber);
            byte r = (byte)((hexValue >> 24) & 0xFF);
            byte g = (byte)((hexValue >> 16) & 0xFF);
            byte b = (byte)((hexValue >> 8) & 0xFF);
            byte a = (byte)((hexValue >> 0) & 0xFF);
            return new Color32(r, g, b, a);
        }

        public override void CopyMainDataFrom(ItemModel source)
        {
            BuffCardItemModel cardItemModel = (source as BuffCardItemModel);

            // A source of another item type throws instead of being copied in part.
            if (cardItemModel == null)
            {
                throw new Exception("Must be CardItemModel");
            }
            base.CopyMainDataFrom(source);            
            CardImageName = cardItemModel.CardImageName;
            ImageEffectTextureName = cardItemModel.ImageEffectTextureName;
            // Color32 is a struct and the rest are strings or floats, so the copy shares no
            // mutable state with the source.
            ImageEffect1ColorRGBA = cardItemModel.ImageEffect1ColorRGBA;
            ImageEffect1ScrollX = cardItemModel.ImageEffect1ScrollX;
            ImageEffect1ScrollY = cardItemModel.ImageEffect1ScrollY;
            ImageEffect1TileX = cardItemModel.ImageEffect1TileX;
            ImageEffect1TileY = cardItemModel.ImageEffect1TileY;
            ImageEffect2ColorRGBA = cardItemModel.ImageEffect2ColorRGBA;
            ImageEffect2ScrollX = cardItemModel.ImageEffect2ScrollX;
            ImageEffect2ScrollY = cardItemModel.ImageEffect2ScrollY;
            ImageEffect2TileX = cardItemModel.ImageEffect2TileX;
            ImageEffect2TileY = cardItemModel.ImageEffect2TileY;
        }

        public override ItemModel Clone()
        {
            BuffCardItemModel itemModel = new BuffCardItemModel();
            itemModel.CopyMainDataFrom(this);
            return itemModel;
        }
    }
}
