using System.Windows.Forms;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// Interface that describes a Options Item, i.e that extends the option dialog in PCM600
    /// </summary>
    public interface IPCMOptionsItem
    {
        /// <summary>
        /// The only member that passes in the kernel, so an item needing kernel services must keep
        /// this reference.
        /// </summary>
        void Initialize(IPCMKernel kernel);
        
        /// <summary>
        /// Gives tool plugin possibility to add branch to options tree
        /// </summary>
        TreeNode NodeTree { get; }

        /// <summary>
        /// This tell to the Option dialog whether the data entered is valid or not
        /// </summary>
        bool UpdateData();
    }
}
