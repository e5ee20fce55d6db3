/// <summary>
/// Use this where you need an async queue, but do not need it to be global across the whole app.
/// By having a queue per class (but same underlying logic, store in first parameter) we avoid 
/// deadlocks that can occur from parallel service calls which depend on each other but are sharing the
/// same queue.
/// </summary>
public class InstancedWorkQueue : WorkQueue {
};
