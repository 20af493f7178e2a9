namespace ValviNix.Messages
{
}
