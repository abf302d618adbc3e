/*
 * Pairs two strings, m_RPM and m_HPCondition, as public fields set together by the constructor.
 */
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public struct RPMStruct
    {
        public string m_RPM;

        public string m_HPCondition;

        public RPMStruct(string rpm, string hp)
        {
            m_RPM = rpm;
            m_HPCondition = hp;
        }
    }
}
