/*
 * Declares an internal contract for looking up axle, tire and transmission data. It returns
 * manufacturers and filter values per EquipmentType, then rows of strings for chosen manufacturers
 * and filters, limited to a float range. Each call also returns a message through an out string.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    interface IEquipmentProvider
    {
        ReadOnlyCollection<string> GetManufacturers(EquipmentType equipmentType, out string msg);
        ReadOnlyCollection<string> GetFilters(EquipmentType equipmentType, List<string> manufacturer, out string msg);
        ReadOnlyCollection<string[]> GetAxleRatios(List<string> manufacturer, List<string> axleModel, float filterMin, float filterMax, out string msg);
        ReadOnlyCollection<string[]> GetTireSize(List<string> manufacturer, List<string> tireModel, float filterMin, float filterMax, out string msg);
        ReadOnlyCollection<string[]> GetTransmissionRatio(List<string> manufacturer, List<string> numberOfGears, float filterMin, float filterMax, out string msg);
    }
}
