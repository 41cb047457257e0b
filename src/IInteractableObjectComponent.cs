/*
 * Contract for one interaction step: an awaitable action plus a flag saying whether it may run
 * more than once.
 */
using System.Threading.Tasks;
public interface IInteractableObjectComponent
{
	Task Execute();
	bool IsReuseable { get; }
}
