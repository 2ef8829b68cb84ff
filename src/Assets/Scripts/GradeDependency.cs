/*
 * Holds a single integer grade level, zero by default.
 */
namespace Assets.Scripts
{

    public class GradeDependency
    {
        public int gradeLevel = 0;
    }
}
