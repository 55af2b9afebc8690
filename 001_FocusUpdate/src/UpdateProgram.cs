/*
 * Entry point that makes one fixed DeleteSort call, then exits.
 */
namespace Focus.Update
{ 
    public class UpdateProgram
    {
        public static void Main()
        {
            Factory.Sorts.DeleteSort(17);
        }
    }
}
