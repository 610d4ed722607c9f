/*
 * Creates a concrete class chosen by a base type and a kind string. The single shared instance,
 * Factory, holds the table, and Build looks up the class and calls the constructor that fits the
 * given arguments. Match3Cell.Build uses it to build elements, passing the map and the element's
 * view.
 */
using System;
using System.Collections.Generic;
using Assets.Core.Models.Match3.boosters;
using Assets.Core.Models.Match3.elements;
using Assets.Core.Models.Match3.elements.behaviours.bonus;
using Assets.Core.Models.Match3.elements.behaviours.building;
using Assets.Core.Models.Match3.elements.behaviours.simple;

namespace Assets.Core.Factory
{
    /// <summary>Builds the class registered for a kind under a base type: boosters by their node's type, elements by their view's type.</summary>
    public class FactoryManager
    {
        /// <summary>
        /// The one instance that callers use, so they all share this table.
        /// </summary>
        public static readonly FactoryManager Factory = new FactoryManager();

        /// <summary>
        /// Adding a kind needs an entry here and a class whose constructor takes the arguments its
        /// callers pass.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, Type>> _kinds = new Dictionary<Type, Dictionary<string, Type>>
        {
            {
                typeof (BoosterMatch3), new Dictionary<string, Type>
                {
                    {"add_element", typeof (AddElementBooster)},
                    {"add_fatality_element", typeof (AddFatalityElementsBooster)},
                    {"activate_fatality_element", typeof (ActivateFatalityElementsBooster)},
                    {"add_moves", typeof (AddMovesBooster)},
                    {"add_time", typeof (AddTimeBooster)},
                    {"area_damage", typeof (AreaDamageBooster)},
                    {"damage_all_buildings", typeof (DamageAllBuildingsBooster)}
                }
            },
            {
                typeof (ElementBase), new Dictionary<string, Type>
                {
                    {"element", typeof (ElementBase)},
                    {"simple", typeof (Simple)},
                    {"lined", typeof (BonusElementBase)},
                    {"shifting", typeof (Shifting)},
                    {"building", typeof (BuildingElementBase)},
                    {"defence_building", typeof (DefenceBuilding)},
                    {"infects", typeof (Infects)}
                }
            }
        };

        public object Build(Type baseType, string kind, params object[] args)
        {
            // An unknown base type or kind throws KeyNotFoundException, and if no constructor fits
            // args, Activator throws. For example, Build(typeof(ElementBase), "simple", map, view)
            // creates a Simple from map and view.
            return Activator.CreateInstance(_kinds[baseType][kind], args);
        }
    }
}
