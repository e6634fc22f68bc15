/*
 * Unity property attribute that holds an optional enum name, which stays null when the
 * parameterless constructor is used.
 */
using UnityEngine;

namespace Platforms.Attributes {
    public class EnumFlag : PropertyAttribute {

        public string enumName;

        public EnumFlag() { }
        public EnumFlag(string name) {
            enumName = name;
        }
    }

}
