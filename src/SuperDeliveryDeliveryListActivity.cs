/*
 * Delivery-side list screen: a launchable activity that fixes the list key to "delivery".
 */
using Android.App;

namespace BelvaNex
{
    /// <summary>
    /// Активность списка вариативных доставок (доставка).
    /// </summary>
    [Activity(Label = "Доставка", Icon = "@drawable/ic_action_accept")]
    public class SuperDeliveryDeliveryListActivity : SuperDeliveryListActivity
    {
        /// <summary>
        /// Any key other than "pickup" gives the base list the label "ДОСТАВИЛ".
        /// </summary>
        public SuperDeliveryDeliveryListActivity()
            : base("delivery")
        { }
    }
}
