<!-- Agenda cloud, FHIR calendar, LeggiNotaDelGiorno: gp-api/DailyNotes answer (notes as JSON) to NOTE/NOTA, the day's notes. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <NOTE>
      <xsl:for-each select="LISTA_ELEMENTI/ELEMENTO[id]">
        <NOTA id="{id}" id_agenda="{calendarId}" data="{date}" testo="{note}" />
      </xsl:for-each>
    </NOTE>
  </xsl:template>
</xsl:stylesheet>
