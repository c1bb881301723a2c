/*
 * Declares an empty public model class with no members or behavior of its own.
 */
namespace BelvaNex.Models {
    public class CBaseModel {
    }
}
