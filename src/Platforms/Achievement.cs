/*
 * Plain data holder for one achievement's name, description and achieved flag, passed to the
 * platform's achievement calls in a dictionary keyed by string.
 */
using System;
using UnityEngine;

namespace Platforms {
    public class Achievement {
        private string name;
        private string description;
        /// <summary>
        /// The constructor does not set this, so a new achievement starts as not achieved.
        /// </summary>
        private bool achieved;

        public Achievement(string name, string desc) {
            this.name = name;
            this.description = desc;
        }

        public String Name {
            get { return name; }
            set { name = value; }
        }
        public String Description {
            get { return description; }
            set { description = value; }
        }
        public bool Achieved {
            get { return achieved; }
            set { achieved = value; }
        }
    }
}
