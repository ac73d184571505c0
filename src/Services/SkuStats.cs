namespace ObleNia.Services
{
}
