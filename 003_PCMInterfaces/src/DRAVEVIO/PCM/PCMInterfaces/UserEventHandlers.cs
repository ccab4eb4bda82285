/*
 * Two callbacks with identical signatures, one for user creation and one for user removal.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public delegate void UserCreatedEvent(UserEventArgs args);
    public delegate void UserRemovedEvent(UserEventArgs args);
}
