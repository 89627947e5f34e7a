/*
 * Holds a main category and three sub-category ints, all readable and writable.
 */
using UnityEngine;
namespace GuildRoom
{
    public interface ISelectCreateCategoryManager
    {
        int main_category { get; set; }
        int sub_category1 { get; set; }
        int sub_category2 { get; set; }
        int sub_category3 { get; set; }
    }
}
