/*
 * Holds one kernel set by SetKernel and returned by GetKernel; it is null until set.
 */
namespace SyveRa
{
    public class NinjectKernelWrapper
    {
        private Tinject m_kernel;

        public void SetKernel(Tinject kernel)
        {
            m_kernel = kernel;
        }

        public Tinject GetKernel()
        {
            return m_kernel;
        }
    }
}
