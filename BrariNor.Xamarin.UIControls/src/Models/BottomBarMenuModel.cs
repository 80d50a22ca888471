/*
 * Plain data holder with three settable string properties, each null until assigned.
 */
namespace LorleVo.Models
{
    public class BottomBarMenuModel
    {
        public string Icon { get; set; }
        public string Title { get; set; }
        public string Badge { get; set; }
    }
}
