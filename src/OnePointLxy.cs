/*
 * A mutable value type holding three doubles named L, x and y.
 */
namespace ImagequalityEngine
{
    public struct OnePointLxy
    {

        public double L;
        public double x;
        public double y;
    }
}
