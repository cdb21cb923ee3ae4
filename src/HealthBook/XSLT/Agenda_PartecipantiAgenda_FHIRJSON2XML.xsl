<!-- Agenda cloud, FHIR calendar, PartecipantiAgenda: Bundle of PractitionerRole to PARTECIPANTI/PARTECIPANTE. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <PARTECIPANTI>
      <xsl:for-each select="LISTA_ELEMENTI/ELEMENTO/entry/resource[resourceType='PractitionerRole']">
        <PARTECIPANTE id="{id}" id_medico="{substring-after(practitioner/reference, 'Practitioner/')}" nominativo="{practitioner/display}" ruolo="{code/coding/code}" />
      </xsl:for-each>
    </PARTECIPANTI>
  </xsl:template>
</xsl:stylesheet>
