/*
 * Wait outcome: waiting = 0, finish = 1, timeout = 2.
 */
namespace Network
{
    public enum WaitState
    {
        waiting,
        finish,
        timeout
    }
}
