// Stand-in for the native billing bridge (BillingService, Purchase): no store is reachable and
// nothing is ever paid. The scripts only name these types, in the listener interfaces of
// src/TELVOVIO/Engine, and call no member of them; purchases go through the backend's store calls.
public class BillingService
{
}

public class Purchase
{
}
