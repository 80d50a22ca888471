/*
 * Declares no members and inherits everything from EntityAttachmentBaseViewModel unchanged.
 */
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels.EmployeePersona
{
	public class EmployeeEntityAttachmentsViewModel : EntityAttachmentBaseViewModel
	{
	}
}
